/*
 * Workstation settings kept in local persistence: printer and tray choices, self-hosting and
 * keyboard toggles, scale and shipping carrier options, watched and output folders, expansion
 * states of several views, and cached data with the timestamps of its last refresh.
 */
using Zalvira.UI.Scanning;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using System;
using System.Collections.Generic;

namespace Zalvira.UI.Auction.Models.LocalPersistence
{
    public interface IAppstate
    {
        Building WorkstationBuilding { get; set; }

        /// <summary>
        /// Printer name per container type, keyed by an int.
        /// </summary>
        Dictionary<int, string> ContainerTypePrinters { get; set; }

        string ItemTagPrinter { get; set; }

        string ManifestPrinter { get; set; }

        string ManifestPrinterTray { get; set; }

        string ManifestPrinterTrayFeature { get; set; }

        string ImageEditorCommand { get; set; }

        string ShippingLabelPrinter { get; set; }

        string ShippingLabelSize { get; set; }

        string EndOfDayPrinter { get; set; }

        string EndOfDayPrinterTray { get; set; }

        string EndOfDayPrinterTrayFeature { get; set; }

        string PackingSlipPrinter { get; set; }

        string PackingSlipPrinterTray { get; set; }

        string LastAuctionReportTypeRequest { get; set; }

        int PackingSlipPrinterPaperSize { get; set; }

        string PackingSlipPrinterTrayFeature { get; set; }

        /// <summary>
        /// Toggles whether the auction proxy self-hosted service is enabled;
        /// IsEnabledDirectLinkService does the same for the direct-link host.
        /// </summary>
        bool IsEnabledAuctionProxyService { get; set; }

        bool IsEnabledDirectLinkService { get; set; }

        bool UsePort81_ForSelfHosting { get; set; }

        bool IsEnabledKeyboardIdentification { get; set; }

        /// <summary>
        /// Has the same type as the keyboard scanner manager's map, so a value can be assigned
        /// across between the two directly.
        /// </summary>
        IReadOnlyDictionary<string, KeyboardIdentificationType> KeyboardIdentifications { get; set; }

        bool IsEnabledCameraTether { get; set; }

        bool PrintOnePackingSlipPerOrder { get; set; }

        bool PrintQuadPackingSlips { get; set; }

        int PackingSlipMethod { get; set; }

        int ScaleType { get; set; }

        string ScalePort { get; set; }

        bool ScaleFreeze { get; set; }

        bool ShippingTestMode { get; set; }

        bool FedExEnabled { get; set; }

        bool UPSEnabled { get; set; }

        bool EndiciaEnabled { get; set; }

        bool UpsMIEnabled { get; set; }

        bool PitneyBowesEnabled { get; set; }

        bool UsingSellHound { get; set; }

        string UpsMIOutputPath { get; set; }

        string MonitorFolderForNewImages { get; set; }

        bool PacksizeBuildWithPostage { get; set; }

        string PacksizeOutputFolder { get; set; }

        string PacksizeInputFolder { get; set; }

        string RootPath { get; set; }

        bool UseExperimentalImageEditor { get; set; }

        /// <summary>
        /// Properties prefixed with a view model name store that view's UI state, such as expanded
        /// sections, preview size or fill mode, alongside the other settings.
        /// </summary>
        bool ListingEditViewModel_IsMoreOptionsExpanded { get; set; }

        int ProductImagesEditViewModel_PreviewSize { get; set; }

        bool ProductImagesEditViewModel_UniformFill { get; set; }

        bool ProductImagesEditViewModel_IsMoreOptionsExpanded { get; set; }

        bool ProductEditViewModel_IsSgwMoreOptionsExpanded { get; set; }

        bool ProductEditViewModel_IsShippingMoreOptionsExpanded { get; set; }

        /// <summary>
        /// Cached listing profiles; DateListingProfilesLastRefreshed records when this list was
        /// last refreshed.
        /// </summary>
        List<ListingProfile> AccountListingProfiles { get; set; }

        /// <summary>
        /// Shelving actions held in a Queue, so they are taken back out in the same first-in,
        /// first-out order they were added.
        /// </summary>
        Queue<CachedShelvingPayload> CachedShelvingActions { get; set; }

        DateTime DateListingProfilesLastRefreshed { get; set; }

        /// <summary>
        /// Timestamp of the latest auctions report request, kept next to
        /// LastAuctionReportTypeRequest.
        /// </summary>
        DateTime LatestAuctionsReportRequestTimestamp { get; set; }
    }
}
