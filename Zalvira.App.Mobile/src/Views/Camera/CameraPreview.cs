/*
 * A camera view that delegates capture and zoom to functions assigned from outside and only guards
 * their use. Calling TakePhotoAsync or SetZoom before its function is set throws. A lock-guarded
 * flag allows one capture at a time, and zoom requests are ignored while a capture is running.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views.Camera
{
    public class CameraPreview : View
    {
        public static readonly BindableProperty CameraProperty =
            BindableProperty.Create(
                propertyName: "Camera",
                returnType: typeof(CameraOption),
                declaringType: typeof(CameraPreview),
                defaultValue: CameraOption.Rear);

        public CameraOption Camera
        {
            get => (CameraOption)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        public Func<Task<byte[]>> TakePhotoAsyncFunction { get; set; }

        public Action<double> SetZoomFunction { get; set; }

        private object isTakingPhotoLock = new object();
        private bool isTakingPhoto;

        public async Task<byte[]> TakePhotoAsync()
        {
            if (TakePhotoAsyncFunction == null)
                throw new InvalidOperationException("The take photo function has not been set.");

            lock (isTakingPhotoLock)
            {
                // A second overlapping call throws rather than waiting for the first to finish.
                if (isTakingPhoto)
                    throw new InvalidOperationException("Another take photo request is currently executing.");

                isTakingPhoto = true;
            }

            try
            {
                return await TakePhotoAsyncFunction();
            }
            finally
            {
                // The flag is cleared in finally so that a failed capture does not leave it set
                // and block every later capture.
                lock (isTakingPhotoLock)
                    isTakingPhoto = false;
            }
        }

        public void SetZoom(double zoom)
        {
            if (SetZoomFunction == null)
                throw new InvalidOperationException("The set zoom function has not been set.");

            if (isTakingPhoto)
                return;

            SetZoomFunction(zoom);
        }
    }
}
