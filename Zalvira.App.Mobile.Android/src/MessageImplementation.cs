/*
 * Supplies the Android side of the app's IMessage service: toasts, version strings, orientation
 * locks, store and camera launches, post-resume callback registration and a multi-select dialog.
 * Most calls reach the platform through the activity that CrossCurrentActivity reports at call
 * time. Toasts and the version lookup use the application context instead, so they don't need an
 * activity in front. Post-resume handlers live in MainActivity's shared OnPostResumeHandlers list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Zalvira.UI;
using Plugin.CurrentActivity;
using Android.Webkit;
using Android.OS;

namespace Zalvira.App.Mobile.Android
{
    public class MessageImplementation : IMessage
    {
        public void ShowLongMessage(string text)
        {
            Toast.MakeText(Application.Context, text, ToastLength.Long).Show();
        }

        public void ShowShortMessage(string text)
        {
            Toast.MakeText(Application.Context, text, ToastLength.Short).Show();
        }

        public string GetApplicationVersion()
        {
            // A flags value of 0 asks for no extra package details; VersionName is the user-facing
            // version string.
            return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
        }

        public void ForceOrientationPortrait()
        {
            var mainActivity = CrossCurrentActivity.Current.Activity;
            // The activity stays locked to this orientation until something sets
            // RequestedOrientation again.
            mainActivity.RequestedOrientation = ScreenOrientation.Portrait;
        }

        public void ForceOrientationLandscape()
        {
            var mainActivity = CrossCurrentActivity.Current.Activity;
            mainActivity.RequestedOrientation = ScreenOrientation.Landscape;
        }

        public void LaunchAppStoreWithAppPage()
        {
            var mainActivity = CrossCurrentActivity.Current.Activity;
            using (var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView))
            {
                intent.SetData(global::Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.belrifen.app.mobile"));
                // Restricting the package means only the store app may handle the intent; if no
                // activity resolves it, StartActivity throws ActivityNotFoundException.
                intent.SetPackage("com.android.vending");
                mainActivity.StartActivity(intent);
            }
        }

        public void LaunchAppStoreWithNeatopricer()
        {
            var mainActivity = CrossCurrentActivity.Current.Activity;
            using (var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView))
            {
                intent.SetData(global::Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.belrifen.neatopricer"));
                intent.SetPackage("com.android.vending");
                mainActivity.StartActivity(intent);
            }
        }

        public void LaunchCameraToTakePhoto()
        {
            var mainActivity = CrossCurrentActivity.Current.Activity;
            // The activity is started without requesting a result, so the camera app opens but no
            // photo comes back through this call.
            using (Intent intent = new Intent(global::Android.Provider.MediaStore.IntentActionStillImageCamera))
            {
                mainActivity.StartActivity(intent);
            }
        }

        public void RegisterOnPostResumeHandler(Action handler)
        {
            MainActivity.OnPostResumeHandlers.Add(handler);
        }

        public void UnregisterOnPostResumeHandler(Action handler)
        {
            // Remove matches by delegate equality, so the caller must pass the same delegate
            // instance it registered; a freshly written lambda won't match.
            MainActivity.OnPostResumeHandlers.Remove(handler);
        }

        public string GetOsVersion()
        {
            return Build.VERSION.Release;
        }

        public async Task<List<(string, bool)>> ShowAlertMultiSelectAsync(string title, List<(string, bool)> options)
        {
            // The tuples are split into parallel arrays because the dialog takes names and checked
            // flags separately; the click handler edits the checked array in place by index.
            var optionsName = options.Select(x => x.Item1).ToArray();
            var optionsIsChecked = options.Select(x => x.Item2).ToArray();

            var tcs = new TaskCompletionSource<object>();
            var builder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
            builder.SetTitle(title);
            builder.SetMultiChoiceItems(optionsName, optionsIsChecked, (sender, e) => { optionsIsChecked[e.Which] = e.IsChecked; });
            builder.SetPositiveButton("Done", (sender, e) => tcs.SetResult(null));
            builder.SetNegativeButton("Cancel", (sender, e) =>
            {
                optionsIsChecked = options.Select(x => x.Item2).ToArray(); //change back to the previous value
                tcs.SetResult(null);
            });
            builder.SetNeutralButton("Clear All", (sender, e) =>
            {
                optionsIsChecked = new bool[optionsIsChecked.Length]; //all false
                tcs.SetResult(null);
            });
            var dialog = builder.Create();
            dialog.CancelEvent += (sender, e) =>
            {
                // Back button or outside tap behaves like Cancel and keeps the previous values.
                optionsIsChecked = options.Select(x => x.Item2).ToArray();
                // TrySetResult does nothing if a button has already completed the task, where
                // SetResult would throw.
                tcs.TrySetResult(null);
            };
            dialog.Show();
            // The await finishes when one of the three buttons calls SetResult or the dialog is
            // cancelled.
            await tcs.Task;
            // Pairs the names with whichever array optionsIsChecked holds once the dialog closes;
            // for A unchecked and B checked, ticking A then pressing Done gives (A, true), (B,
            // true), Cancel gives (A, false), (B, true), and Clear All gives both false.
            return optionsName.Zip(optionsIsChecked, (name, isChecked) => (name, isChecked)).ToList();
        }
    }
}
