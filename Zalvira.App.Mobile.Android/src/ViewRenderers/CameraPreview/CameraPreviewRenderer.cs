/*
 * Provides the Android renderer for the Xamarin.Forms camera view. It creates one native
 * CameraPreview when the renderer has no control yet. It then gives each new element delegates for
 * taking photos and zooming that call into that native view. On disposal it releases the native
 * view's camera if one is still open.
 */
using System;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace Zalvira.App.Mobile.Android.ViewRenderers.CameraPreview
{
    public class CameraPreviewRenderer : ViewRenderer<Zalvira.App.Mobile.Views.Camera.CameraPreview, CameraPreview>
    {
        private CameraPreview cameraPreview;

        public CameraPreviewRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Zalvira.App.Mobile.Views.Camera.CameraPreview> e)
        {
            base.OnElementChanged(e);

            // Any exception during setup is swallowed, which leaves the element without a native
            // control or without its delegates.
            try
            {
                if (Control == null)
                {
                    cameraPreview = new CameraPreview(Context);
                    SetNativeControl(cameraPreview);
                }

                if (e.NewElement != null)
                {
                    // The delegates are assigned for every new element, so a renderer reused for
                    // another element wires it to the same native view.
                    e.NewElement.TakePhotoAsyncFunction = cameraPreview.TakePhotoAsync;
                    e.NewElement.SetZoomFunction = cameraPreview.SetZoom;
                }
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases a camera still held when the renderer is disposed before the surface
                // has been destroyed.
                Control.Preview?.Release();
            }

            base.Dispose(disposing);
        }
    }
}
