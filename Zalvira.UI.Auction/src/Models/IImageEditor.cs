/*
 * Loads an image from bytes or a stream, rotates it left or right asynchronously, and exports it
 * as JPEG at a given quality or as PNG; PreviewImageData exposes the preview bytes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.Models
{
    public interface IImageEditor : INotifyPropertyChanged, IDisposable
    {
        byte[] PreviewImageData { get; }

        void Load(byte[] imageData);

        Task LoadAsync(System.IO.Stream stream);

        Task RotateLeftAsync();

        Task RotateRightAsync();

        byte[] ExportAsJpeg(int quality);

        byte[] ExportAsPng();
    }
}
