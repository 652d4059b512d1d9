/*
 * Loads shipping-related account settings, carrier credentials, the shipping label template and
 * the shipping boxes from the auction service client, and exposes them as flat bindable properties
 * that commands later write back to the service. Most public properties read and write straight
 * through to one loaded settings or credential object. Replacing that whole object, on load or
 * after a save, is what raises change notifications for its group of properties. OnLoadDataAsync
 * has to run before editing, because several of those objects stay null until it does. Each box
 * command first changes data on the service and then rebuilds the filtered box list through
 * RefreshShippingBoxOptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using MivoTec.Common;
using MivoTec.Common.Auction;
using Zalvira.UI.ViewModels;
using Zalvira.WCF;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Shipping.Biz;
using EndorsmentType = Zalvira.WCF.Shipping.Biz.EndorsmentType;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public partial class ShippingSettingsViewModel : ViewModel
    {
        /// <summary>
        /// Stored by the constructor without a null check, unlike the service client.
        /// </summary>
        private readonly IAppstate appstate;
        /// <summary>
        /// The only data source: every load, save, sync and box update in this class goes through
        /// this client, and each call is awaited in turn.
        /// </summary>
        private readonly IAuctionServiceClient auctionServiceClient;

        /// <summary>
        /// The backing fields below hold whole objects returned by the service, which the flat
        /// public properties read through. The exceptions are the status strings, the registration
        /// inputs and the box list state, which belong to this view model alone.
        /// </summary>
        private AuctionAccountSettings _AuctionAccountSettings;
        private string _auctionServiceClientServiceStatus;
        private string _ShippingSaveStatus;
        private string _SyncSGWStatus;
        private bool _ShowPitneyBowesRegistration;
        private string _PitneyBowesUsername;
        private string _PitneyBowesPassword;
        private string _PitneyBowesRegistrationError;
        private UpsCredentials _UpsCredential;
        private FedExCredentials _FedExCredential;
        private EndiciaCredentials _EndiciaCredential;
        private MailInnovationsCredentials _MailInnovationsCredential;
        private ShippingAccountSettings _ShippingAccountSettings;
        private PitneyBowesCredentials _PitneyBowesCredential;
        private AuctionTemplate _ShippingLabelTemplate;
        private string _PreviewError;
        private string _SaveNotification;
        private bool _ShowAllShippingBoxes;
        private ShippingBox _SelectedShippingBox;
        private IReadOnlyList<ShippingBox> _ShippingBoxOptions;

        /// <summary>
        /// The setter runs for both the initial load and the object returned by a save.
        /// </summary>
        public AuctionAccountSettings AuctionAccountSettings
        {
            get => _AuctionAccountSettings;
            set
            {
                // SetProperty handles the object itself, but the wrapper properties read through
                // it, so each one needs its own notification; otherwise bindings would keep
                // showing values from the replaced object.
                SetProperty(ref _AuctionAccountSettings, value);
                NotifyPropertyChanged(nameof(Shipping_InsuranceMinValue));
                NotifyPropertyChanged(nameof(Shipping_SignatureRequiredMinValue));
                NotifyPropertyChanged(nameof(Listing_DefaultPadding));
                NotifyPropertyChanged(nameof(PrePickLocalPickups));
                NotifyPropertyChanged(nameof(ShippingDivisor));
                NotifyPropertyChanged(nameof(RequirePackerSelection));
                NotifyPropertyChanged(nameof(RequirePacking));
                NotifyPropertyChanged(nameof(RequirePackageDimensions));
                NotifyPropertyChanged(nameof(Shipping_HandlingDays));
            }
        }
        
        public string AuctionProxyServiceStatus
        {
            get => _auctionServiceClientServiceStatus;
            set => SetProperty(ref _auctionServiceClientServiceStatus, value);
        }

        [SetHasChangesFlagOnChange(true)]
        public decimal Shipping_InsuranceMinValue
        {
            // Until settings are loaded this reads as zero. The setter, however, writes into the
            // settings object directly, so it requires OnLoadDataAsync to have run first.
            get => AuctionAccountSettings?.Shipping_InsuranceMinValue ?? decimal.Zero;
            set
            {
                AuctionAccountSettings.Shipping_InsuranceMinValue = value;
                NotifyPropertyChanged(nameof(Shipping_InsuranceMinValue));
            }
        }
        [SetHasChangesFlagOnChange(true)]
        public decimal Shipping_SignatureRequiredMinValue
        {
            get => AuctionAccountSettings?.Shipping_SignatureRequiredMinValue ?? decimal.Zero;
            set
            {
                AuctionAccountSettings.Shipping_SignatureRequiredMinValue = value;
                NotifyPropertyChanged(nameof(Shipping_SignatureRequiredMinValue));
            }
        }
        [SetHasChangesFlagOnChange(true)]
        public int Shipping_HandlingDays
        {
            // Falls back to 7 only while AuctionAccountSettings is null; once it is loaded, the
            // stored value is returned as is.
            get => AuctionAccountSettings?.Shipping_HandlingDays ?? 7;
            set
            {
                AuctionAccountSettings.Shipping_HandlingDays = value;
                NotifyPropertyChanged(nameof(Shipping_HandlingDays));
            }
        }

        [SetHasChangesFlagOnChange(true)]
        public decimal Listing_DefaultPadding
        {
            get => AuctionAccountSettings?.Listing_DefaultPadding ?? decimal.Zero;
            set
            {
                AuctionAccountSettings.Listing_DefaultPadding = value;
                NotifyPropertyChanged(nameof(Listing_DefaultPadding));
            }
        }

        [SetHasChangesFlagOnChange(true)]
        public bool PrePickLocalPickups
        {
            // The view-facing name differs from the settings member it maps to,
            // PrePickLocalPickupOrders, so a rename on either side must keep this mapping.
            get => AuctionAccountSettings?.PrePickLocalPickupOrders ?? false;
            set
            {
                AuctionAccountSettings.PrePickLocalPickupOrders = value;
                NotifyPropertyChanged(nameof(PrePickLocalPickups));
            }
        }

        public decimal ShippingDivisor
        {
            // Returns 139 only while AuctionAccountSettings is null. Unlike its neighbours, this
            // property carries no SetHasChangesFlagOnChange attribute.
            get => AuctionAccountSettings?.ShippingDivisor ?? 139m;
            set
            {
                AuctionAccountSettings.ShippingDivisor = value;
                NotifyPropertyChanged(nameof(ShippingDivisor));
            }
        }
        [SetHasChangesFlagOnChange(true)]
        public bool RequirePackerSelection
        {
            get => AuctionAccountSettings?.RequirePackerSelection ?? false;
            set
            {
                AuctionAccountSettings.RequirePackerSelection = value;
                NotifyPropertyChanged(nameof(RequirePackerSelection));
            }
        }
        [SetHasChangesFlagOnChange(true)]
        public bool RequirePacking
        {
            get => AuctionAccountSettings?.RequirePacking ?? false;
            set
            {
                AuctionAccountSettings.RequirePacking = value;
                NotifyPropertyChanged(nameof(RequirePacking));
            }
        }

        [SetHasChangesFlagOnChange(true)]
        public bool RequirePackageDimensions
        {
            get => AuctionAccountSettings?.RequirePackageDimensions ?? false;
            set
            {
                AuctionAccountSettings.RequirePackageDimensions = value;
                NotifyPropertyChanged(nameof(RequirePackageDimensions));
            }
        }

        /// <summary>
        /// These pass-throughs never raise their own change notifications. The view is refreshed
        /// only when FedExCredential is replaced as a whole. They never meet null, because
        /// FedExCredential creates an empty object on first read.
        /// </summary>
        public string FedExAccountNumber { get => FedExCredential.Account; set => FedExCredential.Account = value; }
        public string FedExMeterNumber { get => FedExCredential.Meter; set => FedExCredential.Meter = value; }
        public string FedExSmartPostHubId { get => FedExCredential.SmartPostId; set => FedExCredential.SmartPostId = value; }
        public string FedExUserKey { get => FedExCredential.UserKey; set => FedExCredential.UserKey = value; }
        public string FedExUserPassword { get => FedExCredential.UserPassword; set => FedExCredential.UserPassword = value; }
        public bool FedExDisableAddressValidation { get => FedExCredential.DisableAddressValidation; set => FedExCredential.DisableAddressValidation = value; }
        public bool FedExUpdateBoxSize { get => FedExCredential.UpdateBoxSizeAfterShipping; set => FedExCredential.UpdateBoxSizeAfterShipping = value; }
        public bool FedExEnableOneRate { get => FedExCredential.EnableOneRate; set => FedExCredential.EnableOneRate = value; }

        public bool FedExDoNotUsePackedByInReference { get => FedExCredential.DoNotUsePackedByInReference; set => FedExCredential.DoNotUsePackedByInReference = value; }
        public bool FedExUseClientUsernameForPackedByReference { get => FedExCredential.WriteClientUsernameForPackedByReference; set => FedExCredential.WriteClientUsernameForPackedByReference = value; }
        public bool FedExRequireAdultSignatureConfirmationOverX { get => FedExCredential.RequireAdultSignatureConfirmationOverX; set => FedExCredential.RequireAdultSignatureConfirmationOverX = value; }
        /// <summary>
        /// A null stored amount reads as 0. Writing through the view always stores a non-null
        /// value, so after one edit the credential no longer holds null.
        /// </summary>
        public decimal FedExRequireAdultSignatureConfirmationAmount { get => FedExCredential.RequireAdultSignatureConfirmationAmount ?? 0m; set => FedExCredential.RequireAdultSignatureConfirmationAmount = value; }
        public bool FedExUseRestAPI { get => FedExCredential.UseRestAPI; set => FedExCredential.UseRestAPI = value; }
        public string FedExAPIKey { get => FedExCredential.Rest_APIKey; set => FedExCredential.Rest_APIKey = value; }
        public string FedExSecretKey { get => FedExCredential.Rest_SecretKey; set => FedExCredential.Rest_SecretKey = value; }

        /// <summary>
        /// Like the FedEx group, UpsCredential is created lazily, so these wrappers need no null
        /// handling before load.
        /// </summary>
        public string UPSAccountNumber { get => UpsCredential.Account; set => UpsCredential.Account = value; }
        
        public string UPSUsername { get => UpsCredential.UserName; set => UpsCredential.UserName = value; }
        public string UPSPassword { get => UpsCredential.Password; set => UpsCredential.Password = value; }

        /// <summary>
        /// MailInnovationsCredential is not created lazily, so getters fall back to empty or
        /// default values while it is null. The setters write straight into it and therefore need
        /// it loaded.
        /// </summary>
        public string MailInnovationsProfile { get => MailInnovationsCredential?.Profile ?? ""; set => MailInnovationsCredential.Profile = value; }
        public EndorsmentType MailInnovationsEndorsement { get => MailInnovationsCredential?.Endorsement ?? EndorsmentType.None; set => MailInnovationsCredential.Endorsement = value; }
        public bool MailInnovationsMediaMail { get => MailInnovationsCredential?.MediaMail ?? false; set => MailInnovationsCredential.MediaMail = value; }
        public string MailInnovationsCostCenter { get => MailInnovationsCredential?.CostCenter ?? ""; set => MailInnovationsCredential.CostCenter = value; }

        /// <summary>
        /// Set only by ExecuteSaveSettingsAsync, to show progress, success or failure of the whole
        /// settings save.
        /// </summary>
        public string ShippingSaveStatus
        {
            get => _ShippingSaveStatus;
            set
            {
                _ShippingSaveStatus = value;
                NotifyPropertyChanged(nameof(ShippingSaveStatus));
            }
        }
        /// <summary>
        /// Written only by ExecuteSyncBoxes, moving from a syncing message to a complete or error
        /// message.
        /// </summary>
        public string SyncSGWStatus
        {
            get => _SyncSGWStatus;
            set
            {
                _SyncSGWStatus = value;
                NotifyPropertyChanged(nameof(SyncSGWStatus));
            }
        }
        /// <summary>
        /// The Endicia getters return null or defaults before load, since EndiciaCredential has no
        /// lazy creation. The setters assume the credential has been loaded.
        /// </summary>
        public string EndiciaAccountNumber { get => EndiciaCredential?.Account; set => EndiciaCredential.Account = value; }
        public string EndiciaPassPhrase { get => EndiciaCredential?.PassPhrase; set => EndiciaCredential.PassPhrase = value; }
        public bool EndiciaStrictMediaMail { get => EndiciaCredential?.StrictMediaMail ?? false; set => EndiciaCredential.StrictMediaMail = value; }
        public decimal EndiciaPostageCap
        {
            get => EndiciaCredential?.PurchasePostageCap ?? decimal.Zero;
            set => EndiciaCredential.PurchasePostageCap = value;
        }
        public string AncillaryServiceEndorsement
        {
            get => EndiciaCredential?.AncillaryServiceEndorsement ?? "";
            set => EndiciaCredential.AncillaryServiceEndorsement = value;
        }
        public string IntlAddressName
        {
            get => EndiciaCredential?.IntlAddressName ?? "";
            set => EndiciaCredential.IntlAddressName = value;
        }

        /// <summary>
        /// Reads a flag on ShippingAccountSettings, which stays null until OnLoadDataAsync assigns
        /// it; until then this shows false.
        /// </summary>
        public bool NotifyOnUnShipped { get => ShippingAccountSettings?.Auction_NotifyOnUnshippedOrder ?? false;
            set => ShippingAccountSettings.Auction_NotifyOnUnshippedOrder = value; }
        /// <summary>
        /// Mapped to the loaded credential, unlike the username, password and error below, which
        /// are local fields used only by the registration prompt.
        /// </summary>
        public string PitneyBowesShipperId { get => PitneyBowesCredential?.ShipperId ?? ""; set => PitneyBowesCredential.ShipperId = value; }


        /// <summary>
        /// Flipped to true by GetShipperIdButtonCommand and back to false by
        /// CancelGetShipperIdCommand; no other shown code changes it.
        /// </summary>
        public bool ShowPitneyBowesRegistration
        {
            get => _ShowPitneyBowesRegistration;
            set => SetProperty(ref _ShowPitneyBowesRegistration, value);
        }

        public string PitneyBowesUsername
        {
            get => _PitneyBowesUsername;
            set => SetProperty(ref _PitneyBowesUsername, value);
        }

        public string PitneyBowesPassword
        {
            get => _PitneyBowesPassword;
            set => SetProperty(ref _PitneyBowesPassword, value);
        }

        public string PitneyBowesRegistrationError
        {
            get => _PitneyBowesRegistrationError;
            set => SetProperty(ref _PitneyBowesRegistrationError, value);
        }

        /// <summary>
        /// Lazily creates an empty credential on first read, so the UPS wrappers and
        /// ExecuteSaveSettingsAsync always get an object, even if loading never assigned one.
        /// </summary>
        private UpsCredentials UpsCredential
        {
            get => _UpsCredential ?? (_UpsCredential = new UpsCredentials());
            set
            {
                // Stored directly rather than through SetProperty, then each wrapper is notified,
                // because the view binds to the wrappers and not to this private property.
                _UpsCredential = value;
                NotifyPropertyChanged(nameof(UPSAccountNumber));
                NotifyPropertyChanged(nameof(UPSUsername));
                NotifyPropertyChanged(nameof(UPSPassword));
            }
        }
        private FedExCredentials FedExCredential
        {
            // Same lazy creation as UpsCredential. A save before load would therefore send an
            // empty FedExCredentials object, not null.
            get => _FedExCredential ?? (_FedExCredential = new FedExCredentials());
            set
            {
                // The list below has to name every FedEx wrapper property; a new wrapper that is
                // missing here will not refresh when credentials are reloaded.
                _FedExCredential = value;
                NotifyPropertyChanged(nameof(FedExAccountNumber));
                NotifyPropertyChanged(nameof(FedExMeterNumber));
                NotifyPropertyChanged(nameof(FedExSmartPostHubId));
                NotifyPropertyChanged(nameof(FedExUserKey));
                NotifyPropertyChanged(nameof(FedExUserPassword));
                NotifyPropertyChanged(nameof(FedExDisableAddressValidation));
                NotifyPropertyChanged(nameof(FedExUpdateBoxSize));
                NotifyPropertyChanged(nameof(FedExEnableOneRate));
                NotifyPropertyChanged(nameof(FedExRequireAdultSignatureConfirmationOverX));
                NotifyPropertyChanged(nameof(FedExRequireAdultSignatureConfirmationAmount));
                NotifyPropertyChanged(nameof(FedExDoNotUsePackedByInReference));
                NotifyPropertyChanged(nameof(FedExUseClientUsernameForPackedByReference));
                NotifyPropertyChanged(nameof(FedExUseRestAPI));
                NotifyPropertyChanged(nameof(FedExAPIKey));
                NotifyPropertyChanged(nameof(FedExSecretKey));
            }
        }

        private EndiciaCredentials EndiciaCredential
        {
            // No lazy creation here: this returns null until OnLoadDataAsync assigns it, which is
            // why the Endicia wrappers use null-conditional reads.
            get => _EndiciaCredential;
            set
            {
                _EndiciaCredential = value;

                NotifyPropertyChanged(nameof(EndiciaAccountNumber));
                NotifyPropertyChanged(nameof(EndiciaPassPhrase));
                NotifyPropertyChanged(nameof(EndiciaStrictMediaMail));
                NotifyPropertyChanged(nameof(EndiciaPostageCap));
                NotifyPropertyChanged(nameof(AncillaryServiceEndorsement));
                NotifyPropertyChanged(nameof(IntlAddressName));
            }
        }

        /// <summary>
        /// Also null until loaded. ExecuteSaveSettingsAsync passes whatever this holds, including
        /// null, to the service.
        /// </summary>
        private MailInnovationsCredentials MailInnovationsCredential
        {
            get => _MailInnovationsCredential;
            set
            {
                _MailInnovationsCredential = value;

                NotifyPropertyChanged(nameof(MailInnovationsProfile));
                NotifyPropertyChanged(nameof(MailInnovationsEndorsement));
                NotifyPropertyChanged(nameof(MailInnovationsMediaMail));
                NotifyPropertyChanged(nameof(MailInnovationsCostCenter));
            }
        }
        /// <summary>
        /// Only one wrapper, NotifyOnUnShipped, reads through this object, so it is the only
        /// notification raised.
        /// </summary>
        private ShippingAccountSettings ShippingAccountSettings
        {
            get => _ShippingAccountSettings;
            set
            {
                _ShippingAccountSettings = value;
                NotifyPropertyChanged(nameof(NotifyOnUnShipped));
            }
        }

        /// <summary>
        /// Public, unlike the other credential properties, so the view can reach the object itself
        /// as well as PitneyBowesShipperId.
        /// </summary>
        public PitneyBowesCredentials PitneyBowesCredential
        {
            get => _PitneyBowesCredential;
            set
            {
                _PitneyBowesCredential = value;
                NotifyPropertyChanged(nameof(PitneyBowesShipperId));
            }
        }

        public AsyncCommand SaveSettings { get; }
        public AsyncCommand SaveTemplate { get; }
        public AsyncCommand TestPrint { get; }
        public AsyncCommand ToggleEnabled { get; }
        public AsyncCommand SyncBoxes { get; }
        public AsyncCommand ToggleShowAllShippingBoxes { get; }

        /// <summary>
        /// Replacing the template has to notify XamlTemplate too, because that property reads the
        /// text out of whichever template object is current.
        /// </summary>
        public AuctionTemplate ShippingLabelTemplate
        {
            get => _ShippingLabelTemplate;
            set
            {
                SetProperty(ref _ShippingLabelTemplate, value);
                NotifyPropertyChanged(nameof(XamlTemplate));
            }
        }

        public string XamlTemplate
        {
            // Shows an empty string when no shipping label template was found on load.
            get => _ShippingLabelTemplate?.Template ?? string.Empty;
            set
            {
                // Edits are dropped while no template is loaded. The setter changes the template
                // object in place and raises no notification of its own.
                if (_ShippingLabelTemplate != null)
                {
                    _ShippingLabelTemplate.Template = value;
                }
            }
        }

        public string PreviewError
        {
            get => _PreviewError;
            set => SetProperty(ref _PreviewError, value);
        }

        public string SaveNotification
        {
            get => _SaveNotification;
            set => SetProperty(ref _SaveNotification, value);
        }

        public bool ShowAllShippingBoxes
        {
            get => _ShowAllShippingBoxes;
            set => SetProperty(ref _ShowAllShippingBoxes, value);
        }

        public ShippingBox SelectedShippingBox
        {
            get => _SelectedShippingBox;
            set => SetProperty(ref _SelectedShippingBox, value);
        }

        /// <summary>
        /// The private setter means the list is rebuilt only by RefreshShippingBoxOptions; the view
        /// cannot replace it.
        /// </summary>
        public IReadOnlyList<ShippingBox> ShippingBoxOptions
        {
            get => _ShippingBoxOptions;
            private set => SetProperty(ref _ShippingBoxOptions, value);
        }

        public RelayCommand PitneyBowesRegistrationCommand { get; }
        public RelayCommand GetShipperIdButtonCommand { get; }
        public AsyncCommand RequestPitneyBowesShipperIdCommand { get; }
        public RelayCommand CancelGetShipperIdCommand { get; }

        public ShippingSettingsViewModel(IAuctionServiceClient auctionServiceClient, IAppstate appstate)
        {
            // The service client is required, since every command depends on it; a null client
            // fails here instead of at the first command.
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.appstate = appstate;

            SaveSettings = new AsyncCommand(ExecuteSaveSettingsAsync);
            SaveTemplate = new AsyncCommand(ExecuteSaveTemplateAsync);
            TestPrint = new AsyncCommand(TestPrintCommandExecuteAsync);
            SyncBoxes = new AsyncCommand(ExecuteSyncBoxes);

            // Created through the generic factory, so the command passes its parameter, the box to
            // flip, on to ExecuteToggleEnabled.
            ToggleEnabled = AsyncCommand.Create<ShippingBox>(ExecuteToggleEnabled);
            ToggleShowAllShippingBoxes = new AsyncCommand(ToggleShowAllShippingBoxesExecuteAsync);

            PitneyBowesRegistrationCommand = new RelayCommand(() =>
            {
                // Starts a process for a fixed registration address; nothing from the user is
                // passed along.
                var ps = new ProcessStartInfo("https://www.pbshippingmerchant.pitneybowes.com/home?developerID=YOUR_DEVELOPER_ID");
                Process.Start(ps);
            });

            GetShipperIdButtonCommand = new RelayCommand(() =>
            {
                ShowPitneyBowesRegistration = true;
            });
            CancelGetShipperIdCommand = new RelayCommand(() =>
            {
                ShowPitneyBowesRegistration = false;
            });
            RequestPitneyBowesShipperIdCommand = new AsyncCommand(RequestPitneyBowesShipperId);
        }

        /// <summary>
        /// Loads each piece in turn, awaiting each call before the next. Every assignment goes
        /// through the property setters, so each group of bindings is refreshed as soon as its
        /// object arrives. An exception part way through leaves the earlier objects in place and
        /// skips the rest.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            using (new BusyHold(this))
            {
                FedExCredential = await auctionServiceClient.GetFedExCredentialsAsync();
                UpsCredential = await auctionServiceClient.GetUpsCredentialsAsync();
                EndiciaCredential = await auctionServiceClient.GetEndiciaCredentialsAsync();
                // The false argument is passed to the service as given; its meaning is not visible
                // here.
                AuctionAccountSettings = await auctionServiceClient.GetAccountSettingsAsync(false);
                MailInnovationsCredential = await auctionServiceClient.GetMailInnovationsCredentialsAsync();
                ShippingAccountSettings = await auctionServiceClient.GetShippingAccountSettingsAsync();
                PitneyBowesCredential = await auctionServiceClient.GetPitneyBowesCredentialsAsync();

                var templates = await auctionServiceClient.GetTemplatesAsync(TemplateTypes.ShippingLabel, false);

                // Only the first shipping label template returned is edited. If the list is empty,
                // the previous ShippingLabelTemplate, if any, stays in place.
                if (templates.Count > 0)
                {
                    ShippingLabelTemplate = templates[0];
                }

                // Called inside the outer BusyHold, so a second hold is taken while the first is
                // still open.
                await RefreshShippingBoxOptions();
            }
        }

        private async Task RefreshShippingBoxOptions()
        {
            using (new BusyHold(this))
            {
                // Always fetches the full box list from the service, then filters it locally, so
                // toggling ShowAllShippingBoxes takes a new service call and not just a re-filter.
                var options = await auctionServiceClient.GetShippingBoxesAsync(false);

                // Keeps enabled boxes, or every box when ShowAllShippingBoxes is true, then orders
                // them with OrderByVolume. For example, with boxes A (enabled), B (disabled) and C
                // (enabled) and the flag off, the list holds A and C; with the flag on it holds
                // all three.
                ShippingBoxOptions = options
                    .Where(s => s.Enabled || ShowAllShippingBoxes)
                    .OrderByVolume()
                    .ToList();
            }
        }

        /// <summary>
        /// No printer is given to this view model, so like the packing slip editor's test print
        /// this does nothing.
        /// </summary>
        private Task TestPrintCommandExecuteAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shipper IDs are issued by Pitney Bowes, which the auction service does not reach, so
        /// the user is told to enter the ID from the merchant site.
        /// </summary>
        private Task RequestPitneyBowesShipperId()
        {
            PitneyBowesRegistrationError = "A shipper ID cannot be requested here. Enter the shipper ID shown on the Pitney Bowes merchant site.";
            return Task.CompletedTask;
        }

        private async Task ExecuteSyncBoxes()
        {
            try
            {
                // The status is set before the service call, so the view shows progress while the
                // sync is awaited.
                SyncSGWStatus = "Syncing...";
                await auctionServiceClient.SyncSGWBoxesAsync();
                // The box list is rebuilt only after the sync succeeds, so synced boxes appear
                // without a reload.
                await RefreshShippingBoxOptions();
                SyncSGWStatus = "Sync complete";
            }
            catch
            {
                // The status is updated, then the original exception is rethrown unchanged with
                // its stack trace, leaving handling to the command.
                SyncSGWStatus = "Error Syncing";
                throw;
            }
        }
        
        private async Task ExecuteSaveSettingsAsync()
        {
            // No BusyHold is taken here; ShippingSaveStatus alone reports progress.
            ShippingSaveStatus = "Saving...";
            try
            {
                // The settings object returned by the service replaces the local one, which
                // re-notifies every wrapper bound to it, so the view shows the saved values.
                AuctionAccountSettings = await auctionServiceClient.UpdateAccountSettingsAsync(AuctionAccountSettings);
                // The remaining updates run one after another. If one throws, the ones before it
                // have already been sent; the code does not undo them, and the ones after it are
                // skipped.
                await auctionServiceClient.UpdateFedExCredentialsAsync(FedExCredential);
                await auctionServiceClient.UpdateUpsCredentialsAsync(UpsCredential);
                await auctionServiceClient.UpdateEndiciaCredentialsAsync(EndiciaCredential);
                await auctionServiceClient.UpdateMailInnovationCredentialsAsync(MailInnovationsCredential);
                await auctionServiceClient.UpdateShippingAccountSettingsAsync(ShippingAccountSettings);
                await auctionServiceClient.UpdatePitneyBowesCredentialsAsync(PitneyBowesCredential);
                ShippingSaveStatus = "Save Successful";
            }
            catch (Exception e)
            {
                ShippingSaveStatus = "Error Saving";
                // Rethrown as a new exception that keeps the same message and wraps the original
                // as its inner exception.
                throw new Exception(e.Message, e);
            }
        }
        private async Task ExecuteSaveTemplateAsync()
        {
            using (new BusyHold(this))
            {
                // Cleared first so that a message from an earlier save does not remain once a new
                // save starts.
                SaveNotification = "";

                if (_ShippingLabelTemplate != null)
                {
                    // Does nothing, and shows no message, when no template was loaded.
                    await auctionServiceClient.UpdateTemplateAsync(ShippingLabelTemplate);

                    // Reloads everything, not only the template. Unsaved edits in other settings
                    // or credential fields are therefore replaced by the service's copies.
                    await OnLoadDataAsync();

                    SaveNotification = "Templates Saved.";
                }
            }
        }
        
        private async Task ExecuteToggleEnabled(ShippingBox box)
        {
            using (new BusyHold(this))
            {
                // The box is changed in place before the update is sent. If the update throws, the
                // local object keeps the flipped value and the list is not refreshed.
                box.Enabled = !box.Enabled;
                await auctionServiceClient.UpdateShippingBoxAsync(box);
                // With ShowAllShippingBoxes off, a box that was just disabled drops out of
                // ShippingBoxOptions after this refresh.
                await RefreshShippingBoxOptions();
            }
        }

        private async Task ToggleShowAllShippingBoxesExecuteAsync()
        {
            // The flag is flipped before the refresh so RefreshShippingBoxOptions filters with the
            // new value.
            ShowAllShippingBoxes = !ShowAllShippingBoxes;
            await RefreshShippingBoxOptions();
        }
    }
}
