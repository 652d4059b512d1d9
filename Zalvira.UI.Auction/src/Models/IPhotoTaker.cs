/*
 * Asynchronous photo handling: launching a camera with a window title, checking for new photos,
 * including ones of a given PhotoType, and getting an image stream.
 */
using Zalvira.WCF.Auction.Biz;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.Models
{
    public interface IPhotoTaker
    {
        Task LaunchCamera(string title);

        Task CheckForNewPhotos();

        Task CheckForSellHoundPhotos(PhotoType initialImageType);

        Task GetImageStreamAsync();
    }
}
