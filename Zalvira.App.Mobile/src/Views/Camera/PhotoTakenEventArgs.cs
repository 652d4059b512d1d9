/*
 * Event payload carrying the raw bytes of a captured photo.
 */
using System;

namespace Zalvira.App.Mobile.Views.Camera
{
    public class PhotoTakenEventArgs : EventArgs
    {
        public byte[] ImageData { get; }

        public PhotoTakenEventArgs(byte[] imageData)
        {
            ImageData = imageData;
        }
    }
}
