/*
 * Holds static UI helpers for the current Android activity: a one-button message dialog and hiding
 * the soft keyboard. ClickListener adapts a .NET Action to the Java dialog click interface.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content.PM;
using Android.OS.Storage;
using Java.Security;
using Java.Security.Cert;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Forms;
using Application = Android.App.Application;
using Permissions = Android.Content.PM.Permissions;
using View = Android.Views.View;

namespace Zalvira.App.Mobile.Android
{
    public static class Utility
    {
        public static void ShowMessage(Context context, string title, string message)
        {
            // The dialog is built and shown on the current activity's UI thread, so callers on
            // other threads can use this method.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.RunOnUiThread(() => {
                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                // The parameterless ClickListener has no action, so the OK button only closes the
                // dialog.
                dialog.SetButton((int)DialogButtonType.Positive, "OK", new ClickListener());
                dialog.Show();
            });
        }
        public static void DismissKeyboard()
        {
            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

            var inputManager = InputMethodManager.FromContext(activity);
            // When nothing has focus, a new View stands in so that WindowToken is read from a
            // non-null object.
            var currentFocus = activity.CurrentFocus ?? new View(activity);
            inputManager.HideSoftInputFromWindow(currentFocus.WindowToken, 0);

        }
    }

    public class ClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
    {
        private readonly Action action;

        public ClickListener(){}
        public ClickListener(Action action)
        {
            // This constructor rejects null; only the parameterless one leaves action null, and
            // OnClick's null check covers that case.
            this.action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public void OnClick(IDialogInterface dialog, int which)
        {
            action?.Invoke();
        }
    }
}
