/*
 * Resolves a container from a scanned or typed code and closes the dialog with it as the result. A
 * scan already parsed as a container barcode goes to ScanContainerAsync. Manual text goes through
 * the entry view model to LookupSecuritySealAsync, which treats the text as a container barcode
 * when it parses and otherwise as a security seal number. Both paths store the container in
 * OpenedContainer before requesting the close.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels
{
    public class OpenContainerViewModel : DialogViewModel<Container>
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        public override string DialogTitle => "Open Container";

        public Container OpenedContainer { get; private set; }

        public ManualEntryBarcodeViewModel ContainerManualBarcodeEntryViewModel { get; }

        /// <summary>
        /// Static validator in the DataAnnotations custom-validation shape; it passes only text
        /// that AuctionContainerBarcode.TryParse accepts, and the parsed value is discarded.
        /// </summary>
        public static ValidationResult ValidateBarcodeText(string value, ValidationContext validationContext)
        {
            if (!AuctionContainerBarcode.TryParse(value, out _))
            {
                return new ValidationResult("Must be of the format 'NS40-######");
            }

            return ValidationResult.Success;
        }

        public OpenContainerViewModel(IAuctionServiceClient auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));

            // LookupSecuritySealAsync is the callback handed in here for text entered by hand.
            ContainerManualBarcodeEntryViewModel = new ManualEntryBarcodeViewModel(null, null, LookupSecuritySealAsync, true);
        }

        public async Task ScanContainerAsync(object sender, AuctionContainerBarcode containerBarcode)
        {
            OpenedContainer = await auctionServiceClient.GetContainerAsync(containerBarcode);
            OnCloseDialogRequest(false, OpenedContainer);
        }

        public async Task LookupSecuritySealAsync(object sender, string barcode)
        {
            if (AuctionContainerBarcode.TryParse(barcode, out AuctionContainerBarcode containerBarcode))
            {
                OpenedContainer = await auctionServiceClient.GetContainerAsync(containerBarcode);
            }
            else
            {
                OpenedContainer = await auctionServiceClient.GetContainerBySecuritySealAsync(barcode);
            }
            OnCloseDialogRequest(false, OpenedContainer);
        }
    }
}
