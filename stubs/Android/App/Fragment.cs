// Stand-in for Android.App's fragments: a fragment manager that keeps added fragments, and dialog fragments that show their dialog.
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.App
{
    /// <summary>Base of the dialogs; every dialog this device shows is an AlertDialog.</summary>
    public partial class Dialog : Java.Lang.Object
    {
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
    }

    public class DialogFragment : Fragment
    {
        Dialog dialog;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        /// <summary>
        /// Android commits the transaction later and creates the dialog afterwards in the
        /// fragment's lifecycle; this stub adds the fragment, builds the dialog with a null bundle
        /// and shows it at once.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(0, this, tag).Commit();
            dialog = OnCreateDialog(null);
            ((AlertDialog)dialog)?.Show();
        }

        public void Dismiss() => ((AlertDialog)dialog)?.Dismiss();
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();

        internal FragmentManager(Activity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => Fragments.LastOrDefault(f => f.Tag == tag);

        public T FindFragmentById<T>(int id) where T : Fragment => Fragments.OfType<T>().LastOrDefault(f => f.Id == id);

        internal void Add(int containerViewId, Fragment fragment, string tag)
        {
            fragment.Activity = activity;
            fragment.Id = containerViewId;
            fragment.Tag = tag;
            Fragments.Remove(fragment);
            Fragments.Add(fragment);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<System.Action> steps = new List<System.Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            steps.Add(() => manager.Add(containerViewId, fragment, tag));
            return this;
        }

        /// <summary>
        /// This runs the steps at once and always returns 0; Android commits later and returns a
        /// negative number unless the transaction was added to the back stack.
        /// </summary>
        public int Commit()
        {
            foreach (var step in steps) step();
            return 0;
        }
    }
}
