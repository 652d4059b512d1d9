using System;
using System.ServiceModel;
using Zalvira.WCF;
using Zalvira.WCF.Auction.Biz;
using Zalvira.Biz.Barcodes;


namespace Zalvira.WCF.Auction
{
    /// <summary>
    /// Implements the Auction Relay Contract Interface, Exposes Remote Functionality 
    /// of the Zalvira.WCF.Auction API.
    /// </summary>
    [ServiceContract, ServiceKnownType("GetKnownTypes", typeof(KnownTypesProvider))]
    public interface IAuctionRelayContract   
    {
        #region GetItem
        /// <summary>
        /// GetItem : Returns the Item Referenced by the Barcode parameter.
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns>An Item.</returns>
        [OperationContract(Name = "GetItem")]
        Item GetItem(AuctionItemBarcode barcode);

        #endregion

        #region Auction Listing Methods

        /// <summary>
        /// GetListing: Returns the Listing Referenced by the Barcode parameter
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns>An Auction Listing</returns>
        [OperationContract(Name = "GetListing")]
        Listing GetListing(AuctionItemBarcode barcode);

        /// <summary>
        /// Operation names are fixed through Name, so renaming these C# methods leaves the wire
        /// contract unchanged; changing a Name string breaks existing clients.
        /// </summary>
        [OperationContract(Name = "UpdateListing")]
        Listing UpdateListing(Listing listing);

        /// <summary>
        /// The image bytes travel as a separate parameter alongside the ProductImage details, and
        /// the resulting ProductImage is returned to the caller.
        /// </summary>
        [OperationContract(Name = "UploadListingImage")]
        ProductImage UploadListingImage(ProductImage listingImage, Byte[] imageData);

        /// <summary>
        /// Returns nothing, so callers get no ProductImage back, unlike UploadListingImage; the
        /// image is tied to the listing only through listingID.
        /// </summary>
        [OperationContract(Name = "UploadListingImageDirect")]
        void UploadListingImageDirect(int listingID, Byte[] imageData);

        #endregion
    }
}
