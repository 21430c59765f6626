// Stand-in for Android.App.AlertDialog: shown dialogs are recorded and the host clicks their buttons.
using System;
using Android.Content;
using Android.StandIn;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.App
{

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

        /// <summary>The context that shows the dialog; the dialog goes when that activity does.</summary>
        public Context Owner { get; internal set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public bool Cancelable { get; set; } = true;
        public bool IsShowing { get; private set; }
        internal readonly string[] ButtonTexts = new string[3];
        internal readonly EventHandler<DialogClickEventArgs>[] Handlers = new EventHandler<DialogClickEventArgs>[3];
        string[] items;
        int checkedItem = -1;
        bool closesOnItem;
        EventHandler<DialogClickEventArgs> itemHandler;

        /// <summary>A list of items; clicking one closes the dialog and raises the handler with its index.</summary>
        public void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            SetItems(items, -1, handler);
            closesOnItem = true;
        }

        /// <summary>A list of choices (one checked); clicking one raises the handler with its index.</summary>
        public void SetItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            this.items = items;
            this.checkedItem = checkedItem;
            itemHandler = handler;
        }

        /// <summary>
        /// Android gives the dialog's own button view, or null before the dialog is shown or when
        /// it has no such button; this stub builds a new Button holding only the text on each call,
        /// so nothing set on it reaches the dialog.
        /// </summary>
        public Android.Widget.Button GetButton(int whichButton) =>
            new Android.Widget.Button(null) { Text = ButtonTexts[-whichButton - 1] };

        public void SetTitle(string title) => Title = title;
        public void SetMessage(string message) => Message = message;
        public void SetCancelable(bool cancelable) => Cancelable = cancelable;

        public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            ButtonTexts[-which - 1] = text;
            Handlers[-which - 1] = handler;
        }

        public override void Show()
        {
            CheckWindow(Owner);
            IsShowing = true;
            if (!Host.Dialogs.Contains(this)) Host.Dialogs.Add(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            Host.Dialogs.Remove(this);
        }

        /// <summary>
        /// Cancel only dismisses here; Android also calls the dialog's cancel listener.
        /// </summary>
        public void Cancel() => Dismiss();

        /// <summary>The user clicks the button with this text; the dialog closes first, as on a device.</summary>
        public void Click(string text)
        {
            int item = items == null ? -1 : Array.FindIndex(items, t => string.Equals(t, text, StringComparison.OrdinalIgnoreCase));
            if (item >= 0)
            {
                if (closesOnItem) Dismiss();
                else checkedItem = item;
                itemHandler?.Invoke(this, new DialogClickEventArgs(item));
                return;
            }
            int i = Array.FindIndex(ButtonTexts, t => string.Equals(t, text, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new ArgumentException("No dialog button " + text);
            Dismiss();
            Handlers[i]?.Invoke(this, new DialogClickEventArgs(-i - 1));
        }

        public override string ToString() =>
            $"Dialog \"{Title}\" {Message} [{string.Join("] [", Array.FindAll(ButtonTexts, t => t != null))}]" +
            (items == null ? "" : " choices: " + string.Join(", ", Array.ConvertAll(items, t => Array.IndexOf(items, t) == checkedItem ? "(*) " + t : t)));

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { dialog.Owner = context; }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(ButtonPositive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(ButtonNegative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(ButtonNeutral, text, handler); return this; }
            /// <summary>
            /// Each call gives the same dialog here, while Android's Create builds a new dialog
            /// each time.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
