/*
 * Uploads one image byte array to the direct link service as a product image, and handles any
 * failure by logging it and showing an alert instead of letting it propagate. Both collaborators
 * are required at construction, and AddPhotoAsync is the only operation.
 */
using Microsoft.AppCenter.Crashes;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.DirectLink;
using System;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class DirectLinkPhotoViewModel : ViewModelBase
    {
        private readonly IDirectLinkServiceClient directLinkServiceClient;
        private readonly IPresentationService presentationService;

        public DirectLinkPhotoViewModel(IDirectLinkServiceClient directLinkServiceClient,  IPresentationService presentationService) 
        {
            this.directLinkServiceClient = directLinkServiceClient ?? throw new ArgumentNullException(nameof(directLinkServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
        }

        internal async Task AddPhotoAsync(byte[] imageData)
        {
            try
            {
                // The format label is always "jpg"; nothing here inspects imageData, so the bytes
                // are sent exactly as given.
                await directLinkServiceClient.UploadListingImageDataAsync(new ProductImageData("jpg", imageData));
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging and alerting, so an awaiting caller
                // cannot tell a failed upload from a successful one.
                Logger.LogException(e);
                await presentationService.ShowAlertAsync(e);
            }
        }
    }
}
