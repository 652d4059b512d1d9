/*
 * Hosts a camera preview with a shutter overlay and drives it through a CameraViewModel set as its
 * binding context. Pinch gestures on the preview go to the view model, and when the view model
 * reports a new Zoom the value is pushed back to the preview. Size changes keep IsInPortrait
 * current. Tapping capture flashes the shutter, takes a photo and either raises PhotoTaken with
 * the data or shows a message, with a flag and lock allowing only one capture at a time.
 */
using Zalvira.App.Mobile.ViewModels.Camera;
using Zalvira.UI;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Camera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraView : ContentView
    {
        /// <summary>
        /// Raised when the picture is taken with the byte array containing the raw data.
        /// </summary>
        public event EventHandler<PhotoTakenEventArgs> PhotoTaken;

        /// <summary>
        /// True when the device is in portrait orientation.
        /// </summary>
        public static readonly BindableProperty IsInPortraitProperty = BindableProperty.Create(nameof(IsInPortrait), typeof(bool), typeof(CameraPage), true, BindingMode.TwoWay);
        /// <summary>
        /// Updated by the SizeChanged handler in the constructor, and a square view counts as
        /// portrait.
        /// </summary>
        public bool IsInPortrait
        {
            get => (bool)GetValue(IsInPortraitProperty);
            set => SetValue(IsInPortraitProperty, value);
        }

        /// <summary>
        /// Whether the page is taking a photo.
        /// </summary>
        public static readonly BindableProperty IsTakingPhotoProperty = BindableProperty.Create(nameof(IsTakingPhoto), typeof(bool), typeof(CameraPage), false, BindingMode.TwoWay);
        /// <summary>
        /// Set while a capture is in flight and cleared in TakePhotoClicked's finally block.
        /// </summary>
        public bool IsTakingPhoto
        {
            get => (bool)GetValue(IsTakingPhotoProperty);
            set => SetValue(IsTakingPhotoProperty, value);
        }

        /// <summary>
        /// Lock so we don't take multiple photos at the same time.
        /// </summary>
        private readonly object isTakingPhotoLock = new object();

        /// <summary>
        /// View model.
        /// </summary>
        private readonly CameraViewModel viewModel = new CameraViewModel();

        public CameraView()
        {
            // Must run first so the XAML-named cameraPreview exists before gestures are attached
            // to it.
            InitializeComponent();
            this.BindingContext = viewModel;

            this.viewModel.PropertyChanged += ViewModel_PropertyChanged;
            // For example, 400 wide by 700 high gives true, and 700 by 400 gives false.
            this.SizeChanged += (sender, e) => IsInPortrait = this.Height >= this.Width;

            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += PinchGesture_PinchUpdated;
            this.cameraPreview.GestureRecognizers.Add(pinchGesture);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Zoom changes are forwarded to the preview, and other properties are ignored.
            if (e.PropertyName == nameof(CameraViewModel.Zoom))
            {
                this.cameraPreview.SetZoom(viewModel.Zoom);
            }
        }

        private void PinchGesture_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            // The view model turns the pinch into a Zoom value, which returns to the preview
            // through ViewModel_PropertyChanged.
            viewModel.NotifyPinchGesture(e.Scale, e.ScaleOrigin, e.Status);
        }

        /// <summary>
        /// Takes a photo, asynchronously animates the shutter.
        /// </summary>
        private async void TakePhotoClicked(object sender, EventArgs e)
        {
            // The check and set happen together under the lock, so a second tap during a capture
            // returns at once.
            lock (isTakingPhotoLock)
            {
                if (IsTakingPhoto)
                    return;
                IsTakingPhoto = true;
            }

            try
            {
                // Flashes the shutter by jumping to 0.85 opacity and then fading to 0 over 200 ms
                // before the capture starts.
                this.shutter.Opacity = 0.85;

                await this.shutter.FadeTo(0, 200);

                var data = await this.cameraPreview.TakePhotoAsync();

                if (data != null)
                {
                    PhotoTaken?.Invoke(this, new PhotoTakenEventArgs(data));
                }
                else
                {
                    // A null result raises no event and shows the user a message instead.
                    DependencyService.Get<IMessage>().ShowLongMessage("No image data received");
                }
            }
            finally
            {
                // Runs even if the capture throws, so the capture button works again.
                lock (isTakingPhotoLock)
                {
                    IsTakingPhoto = false;
                }
            }
        }
    }
}
