/*
 * Hosts a SurfaceView that shows a live preview from the Android Camera API and captures JPEG
 * photos from it. The surface holder callbacks drive the camera's lifecycle. Creation opens camera
 * 0 and attaches it to the surface. A size change sets preview and picture sizes, orientation and
 * JPEG quality, then starts the preview, and destruction stops and releases the camera.
 * TakePhotoAsync wraps the callback-based TakePicture in an awaitable task, restarts the preview
 * and rotates the JPEG by the orientation last set in SurfaceChanged, using ExtensionMethods to
 * convert between bytes and Bitmaps.
 */
using Android.Content;
using Android.Views;
using System.Collections.Generic;
using Android.Runtime;
using Android.Hardware;
using Android.Graphics;
using Android.Text.Format;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Camera = Android.Hardware.Camera;

namespace Zalvira.App.Mobile.Android.ViewRenderers.CameraPreview
{
    public sealed class CameraPreview : ViewGroup, ISurfaceHolderCallback
    {
        private readonly ISurfaceHolder holder;
        private readonly SurfaceView surfaceView;
        private IList<Camera.Size> supportedPreviewSizes;
        private readonly IWindowManager windowManager;

        private int currentCameraID;

        /// <summary>
        /// Set in SurfaceChanged and reused by PreRotate, so captured photos are turned the same
        /// way as the preview; it starts at 0.
        /// </summary>
        private int displayOrientation;

        public bool IsPreviewing { get; set; }

        private Camera _Preview;

        /// <summary>
        /// Setting a camera reads its supported preview sizes and requests a new layout; setting
        /// null only clears the field.
        /// </summary>
        public Camera Preview
        {
            get { return _Preview; }
            set
            {
                _Preview = value;

                if (_Preview != null)
                {
                    this.supportedPreviewSizes = _Preview.GetParameters().SupportedPreviewSizes;
                    this.RequestLayout();
                }
            }
        }

        internal void SetZoom(double zoom)
        {
            if (Preview == null)
                return;

            var parms = Preview.GetParameters();
            // Scales a 0 to 6 zoom factor onto the camera's range, truncated by the int cast, e.g.
            // MaxZoom 60 and zoom 3 give (60 / 6.0) * 3 = 30.
            parms.Zoom = (int)((parms.MaxZoom / 6.00) * zoom);
            Preview.SetParameters(parms);
        }

        internal void OpenCamera(int cameraID)
        {
            this.currentCameraID = cameraID;
            // Camera.Open throws if the camera cannot be opened; SurfaceCreated catches that.
            Preview = global::Android.Hardware.Camera.Open(cameraID);
            var parms = Preview.GetParameters();
            // "continuous-picture" is the Android focus mode value for continuous autofocus suited
            // to still pictures.
            parms.FocusMode = "continuous-picture";
            Preview.SetParameters(parms);
        }

        public CameraPreview(Context context)
            : base(context)
        {
            surfaceView = new SurfaceView(context);
            AddView(surfaceView);

            // Used in SurfaceChanged to read the current display rotation.
            windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

            IsPreviewing = false;

            // Install a SurfaceHolder.Callback so we get notified when the
            // underlying surface is created and destroyed.
            holder = surfaceView.Holder;
            // Registering this object makes SurfaceCreated, SurfaceChanged and SurfaceDestroyed
            // drive the camera.
            holder.AddCallback(this);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Takes whatever size the parent's specs allow, falling back to the suggested minimum
            // when a spec is unspecified.
            var width = ResolveSize(SuggestedMinimumWidth, widthMeasureSpec);
            var height = ResolveSize(SuggestedMinimumHeight, heightMeasureSpec);
            SetMeasuredDimension(width, height);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // Exact specs equal to this view's bounds make the surface fill the whole view.
            var width = MeasureSpec.MakeMeasureSpec(right - left, MeasureSpecMode.Exactly);
            var height = MeasureSpec.MakeMeasureSpec(bottom - top, MeasureSpecMode.Exactly);

            surfaceView.Measure(width, height);
            surfaceView.Layout(0, 0, right - left, bottom - top);
        }

        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        {
            // If no camera is open, for example because opening failed, the size change is
            // ignored.
            if (Preview == null)
                return;

            // Now that the size is known, set up the camera parameters and begin
            // the preview.
            Preview.StopPreview();
            var parameters = Preview.GetParameters();
            // Chooses the largest preview size by pixel area regardless of the surface's size,
            // e.g. 1920x1080 wins over 1280x720.
            var previewSize = parameters.SupportedPreviewSizes
                                .OrderBy(s => s.Width * s.Height)
                                .LastOrDefault();
            
            parameters.SetPreviewSize(previewSize.Width, previewSize.Height);

            var pictureSize = parameters.SupportedPictureSizes
                .OrderBy(s => s.Width * s.Height)
                .ToList();

            var acceptedSizes = pictureSize
                .Where(s => s.Width * s.Height > 2000000)
                .ToList();

            // Last() gives the largest picture size by area; the sizes above 2,000,000 pixels are
            // used only if Last() returns null.
            var pictureBestSize = pictureSize.Last() ?? acceptedSizes.FirstOrDefault();

            parameters.SetPictureSize(pictureBestSize.Width, pictureBestSize.Height);
            parameters.JpegQuality = 90;
            parameters.JpegThumbnailQuality = 90;

            this.RequestLayout();

            // Rotation0 maps to 90 degrees, Rotation90 to 0 and Rotation270 to 180; Rotation180
            // matches no case, so the previous value stays.
            switch (windowManager.DefaultDisplay.Rotation)
            {
                case SurfaceOrientation.Rotation0:
                    displayOrientation = 90;
                    break;
                case SurfaceOrientation.Rotation90:
                    displayOrientation = 0;
                    break;
                case SurfaceOrientation.Rotation270:
                    displayOrientation = 180;
                    break;
            }
            Preview.SetDisplayOrientation(displayOrientation);
            // Parameters are applied while the preview is stopped and before it restarts.
            Preview.SetParameters(parameters);
            Preview.StartPreview();

            IsPreviewing = true;
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                // Camera ID 0 is opened each time the surface is created.
                OpenCamera(0);

                // Tell the camera to display the preview.
                if (Preview != null)
                {
                    Preview.SetPreviewDisplay(holder);
                }
            }
            catch (Exception)
            {
                // Any failure while opening or attaching shows a message instead of propagating,
                // and leaves the surface without a started preview.
                Utility.ShowMessage(base.Context, "Failed to open camera", "The the camera may be in use by another application.");
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // Surface will be destroyed when we return, so stop the preview.
            if (Preview != null)
            {
                // Stop the preview and release the camera.
                Preview.StopPreview();
                // Releasing frees the camera. Clearing Preview turns SetZoom, SurfaceChanged and
                // TakePhotoAsync into no-ops until the surface is created again.
                Preview.Release();
                Preview = null;
            }
        }

        public async Task<byte[]> TakePhotoAsync()
        {
            // Returns null instead of throwing when no camera is open.
            if (Preview == null)
                return null;

            try
            {
                //get the picture from the camera
                using (var pictureCallbackJpeg = new PictureCallback())
                {
                    // Only the JPEG callback is given; shutter and raw callbacks are null. The
                    // await lasts until OnPictureTaken supplies the data, and StartPreview then
                    // resumes the live view.
                    Preview.TakePicture(null, null, pictureCallbackJpeg);
                    await pictureCallbackJpeg.Task;
                    Preview.StartPreview();
                    return PreRotate(pictureCallbackJpeg.Data, displayOrientation);
                }
            }
            catch (TaskCanceledException e)
            {
                // A cancelled capture is rethrown as a general Exception that keeps the
                // cancellation as its inner exception.
                throw new Exception("Failed to capture image data", e);
            }
        }

        private byte[] PreRotate(byte[] data, int degrees)
        {
            // With no rotation the original bytes are returned without re-encoding.
            if (degrees == 0)
                return data;

            using (var bitmap = data.ToBitmap())
            {
                using (var matrix = new Matrix())
                {
                    matrix.PreRotate(degrees);

                    // The matrix rotates the whole bitmap, so 90 or 180 degree turns swap or keep
                    // width and height. The result is re-encoded as JPEG at quality 100 by
                    // ToBytes.
                    using (var bitmapRotated = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false))
                    {
                        return bitmapRotated.ToBytes();
                    }
                }
            }
        }

        /// <summary>
        /// Adapts the Java picture callback to a Task that completes when the image data arrives.
        /// </summary>
        private class PictureCallback : Java.Lang.Object, Camera.IPictureCallback
        {
            TaskCompletionSource<object> tcs;

            public byte[] Data { get; private set; }

            public Task Task => tcs.Task;

            public PictureCallback()
            {
                tcs = new TaskCompletionSource<object>();
            }

            public void OnPictureTaken(byte[] data, Camera camera)
            {
                Data = data;
                // TrySetResult ignores any later call, so a second callback does not throw.
                tcs.TrySetResult(null);
            }
        }
    }

    public static class ExtensionMethods
    {
        public static Bitmap ToBitmap(this byte[] bytes)
        {
            // DecodeByteArray returns null when the bytes are not a decodable image.
            return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
        }

        public static byte[] ToBytes(this Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                // Compresses at quality 100, so a rotated photo is re-encoded at the highest JPEG
                // setting.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return stream.ToArray();
            }
        }
    }
}
