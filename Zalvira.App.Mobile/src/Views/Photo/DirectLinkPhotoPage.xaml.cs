/*
 * Code-behind for a camera page that hands each captured photo to its view model. On appearing it
 * asks for camera permission. If permission is granted, it shows the camera, hides the status bar
 * and forces landscape. If not, it closes itself as a modal page. Disappearing restores the status
 * bar and portrait orientation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Zalvira.App.Mobile.Views.Camera;
using Zalvira.UI;
using Zalvira.App.Mobile.ViewModels.Photo;

namespace Zalvira.App.Mobile.Views.Photo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DirectLinkPhotoPage : ContentPage
	{
        public DirectLinkPhotoPage()
        {
            InitializeComponent();

            cameraView.PhotoTaken += CameraView_PhotoTaken;
            Appearing += CameraPage_Appearing;
            Disappearing += CameraPage_Disappearing;
        }

        private async void CameraView_PhotoTaken(object sender, PhotoTakenEventArgs e)
        {
            // The cast assumes BindingContext was set to a DirectLinkPhotoViewModel before a photo
            // is taken.
            await ((DirectLinkPhotoViewModel)BindingContext).AddPhotoAsync(e.ImageData);
        }

        private async void CameraPage_Appearing(object sender, EventArgs e)
        {
            if(await PhotoTaker.TryCheckRequestPermissionAsync<Xamarin.Essentials.Permissions.Camera>(this, "Camera access denied", "Cannot take photos without access to the camera."))
            {
                // The camera view becomes visible only after permission is confirmed.
                cameraView.IsVisible = true;

                DependencyService.Get<IStatusBar>().Hide();
                DependencyService.Get<IMessage>().ForceOrientationLandscape();
            }
            else
            {
                // Denial closes the page by popping the modal stack, so the page must have been
                // pushed modally.
                await Navigation.PopModalAsync();
            }
        }

        private void CameraPage_Disappearing(object sender, EventArgs e)
        {
            // These calls reverse the two settings made on appearing.
            DependencyService.Get<IStatusBar>().Show();
            DependencyService.Get<IMessage>().ForceOrientationPortrait();
        }
    }
}
