using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Zalvira.UI
{
    /// <summary>
    /// Platform services for short and long messages, orientation, store and camera launch, and
    /// version info.
    /// </summary>
    public interface IMessage
    {
        void ShowLongMessage(string text);
        void ShowShortMessage(string text);
        string GetApplicationVersion();

        void ForceOrientationPortrait();
        void ForceOrientationLandscape();

        void LaunchAppStoreWithAppPage();
        void LaunchAppStoreWithNeatopricer();
        void LaunchCameraToTakePhoto();

        //Use for camera photo and image picker, which both leave the app and have an
        //unknown length of time before they return - so this allows us to avoid
        //manipulating state while leaving the app.
        void RegisterOnPostResumeHandler(Action handler);
        void UnregisterOnPostResumeHandler(Action handler);

        string GetOsVersion();

        /// <summary>
        /// Takes the options with their initial Selected flags and returns a list of the same
        /// shape.
        /// </summary>
        Task<List<(string Title, bool Selected)>> ShowAlertMultiSelectAsync(string title,
            List<(string Title, bool Selected)> options);
    }
}
