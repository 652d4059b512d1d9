/*
 * Keeps a camera zoom factor, driven by pinch gestures, that multiplies with each pinch update and
 * is clamped to the range 1 to 6.
 */
using Zalvira.UI;
using System;
using System.Linq;
using Xamarin.Forms;


namespace Zalvira.App.Mobile.ViewModels.Camera
{
    public class CameraViewModel : ViewModelBase
    {
        private double _Zoom = 1.0;

        public double Zoom
        {
            get
            {
                return _Zoom;
            }
            private set
            {
                SetProperty(ref _Zoom, value);
            }
        }

        private readonly double minZoomFactor = 1.0;
        private readonly double maxZoomFactor = 6.0;

        public CameraViewModel()
        {
        }

        public void NotifyPinchGesture(double scale, Point scaleOrigin, GestureStatus status)
        {
            // Each update multiplies the current zoom rather than replacing it, then clamps. For
            // example, zoom 4 with scale 2 gives 8, clamped to 6; zoom 1.5 with scale 0.5 gives
            // 0.75, clamped to 1.
            Zoom = Math.Max(minZoomFactor, Math.Min(maxZoomFactor, Zoom * scale));
        }

    }
}
