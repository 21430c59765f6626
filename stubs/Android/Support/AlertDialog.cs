// Stand-in for the support library's AlertDialog: the same recorded dialog as Android.App.AlertDialog, with its own builder.
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.AlertDialog, IDialogInterface
    {
        public new class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { dialog.Owner = context; }

            /// <summary>
            /// The theme resource is ignored here, while Android would style the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) { dialog.Owner = context; }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(dialog.Owner.Resources.GetString(titleId));
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(dialog.Owner.Resources.GetString(textId), handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(dialog.Owner.Resources.GetString(textId), handler);
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(ButtonPositive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(ButtonNegative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(ButtonNeutral, text, handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.SetItems(items, handler); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { dialog.SetItems(items, checkedItem, handler); return this; }

            /// <summary>Choices made by an adapter: each row's text is the first text its view shows.</summary>
            public Builder SetSingleChoiceItems(Android.Widget.IListAdapter adapter, int checkedItem, IDialogInterfaceOnClickListener listener)
            {
                var items = new string[adapter.Count];
                for (int i = 0; i < items.Length; i++)
                    items[i] = adapter.GetView(i, null, null).Tree().OfType<Android.Widget.TextView>().Select(t => t.Text.Trim()).FirstOrDefault(t => t != "");
                dialog.SetItems(items, checkedItem, (s, e) => listener.OnClick(dialog, e.Which));
                return this;
            }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
