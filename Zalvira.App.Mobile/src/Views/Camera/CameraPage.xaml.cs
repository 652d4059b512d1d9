/*
 * Shows a camera view only after camera permission is granted when the page appears; if permission
 * is refused, the page pops itself off the navigation stack. While the page is shown, the status
 * bar is hidden and landscape is forced. When it disappears, the status bar and portrait
 * orientation are restored, so the appearing and disappearing handlers must stay paired.
 */
using System;
using System.ComponentModel;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.UI;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Camera
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CameraPage : ContentPageEx, INotifyPropertyChanged
    {
        public CameraView CameraView => cameraView;

        public string ItemBannerText { get; }

        public CameraPage(string itemBannerText)
		{
            ItemBannerText = itemBannerText;

			InitializeComponent();

            Appearing += CameraPage_Appearing;
            Disappearing += CameraPage_Disappearing;
        }

        async void CameraPage_Appearing(object sender, EventArgs e)
        {
            var cameraStatus = await PhotoTaker.TryCheckRequestPermissionAsync<Xamarin.Essentials.Permissions.Camera>(this, "Camera access denied", "Cannot take photos without access to the camera.");

            // A false result means permission was refused, so the page leaves before the camera
            // view is made visible or the orientation and status bar are changed.
            if (!(cameraStatus))
            {
                await Navigation.PopAsync();
                return;
            }

            CameraView.IsVisible = true;

            DependencyService.Get<IStatusBar>().Hide();
            DependencyService.Get<IMessage>().ForceOrientationLandscape();
        }

        void CameraPage_Disappearing(object sender, EventArgs e)
        {
            DependencyService.Get<IStatusBar>().Show();
            DependencyService.Get<IMessage>().ForceOrientationPortrait();
        }
        void OnBackButtonTapped(object sender, EventArgs e)
        {
            SendBackButtonPressed();
        }
    }
}
