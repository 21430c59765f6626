// Stand-in for the support library's AlertDialog: the same recorded dialog as Android.App.AlertDialog, with its own builder.
using System;
using Android.App;
using Android.Content;

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.AlertDialog
    {
        public new class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { dialog.Owner = context; }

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
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
