/*
 * Runs the app's side menu. It builds the listing, photography, shelving, picking, login and
 * settings entries with their view models, tracks whether the auction service and the direct link
 * service can be reached, and runs a background loop. LoadAsync signs in, showing a login page
 * modally on failure, then fills the user text, decides whether the listing entry appears, starts
 * the connection monitors and starts the loop on the thread pool. Connection changes, credential
 * changes and settings edits feed back into this state, and a working connection or a new login
 * wakes the loop early through PumpBackgroundProcess. Each pass of the loop loads category data,
 * syncs the scan log, fetches listing profiles once per login and retries one queued shelving
 * action, then waits 30 seconds.
 */
using Microsoft.AppCenter.Crashes;
using Zalvira.App.Mobile.Models;
using Zalvira.App.Mobile.Models.Auction;
using Zalvira.App.Mobile.Resources;
using Zalvira.App.Mobile.ViewModels.Auction.Products;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.App.Mobile.ViewModels.Tracking;
using Zalvira.App.Mobile.Views;
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.UI;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Attributes;
using Zalvira.WCF.Metadata.Categories;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Zalvira.App.Mobile.Views.Picking;
using Zalvira.App.Mobile.Logging;
using Zalvira.UI.Commands;
using MivoTec.Common;
using MivoTec.Common.Enumerators;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels.Sorting;
using System.Collections.ObjectModel;
using Xamarin.Forms;


namespace Zalvira.App.Mobile.ViewModels
{
    /// <summary>
    /// State lives in the two monitors, the settings and Appstate. LoadAsync is the step that
    /// starts the monitors and the background loop, so nothing is polled or processed before it
    /// runs.
    /// </summary>
    public class MainFlyoutViewModel : ViewModelBase
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        /// <summary>
        /// Loaded by the background loop and also handed to listing and product editing; the
        /// product editor's attributes model is given it cast to the concrete CategoryTree type.
        /// </summary>
        private readonly ICategoryTree categoryTree;
        private readonly IDirectLinkServiceClient directLinkServiceClient;
        private readonly IAuthentication authentication;
        private readonly IPresentationService presentationService;
        private readonly ISettings settings;
        private readonly ScanLog scanLog;

        /// <summary>
        /// Backs the login menu entry; LoadAsync shows a separate, freshly built login model
        /// instead of this one.
        /// </summary>
        private readonly LoginViewModel loginViewModel;

        /// <summary>
        /// Each monitor polls its service's availability call. Changes to its IsConnected and
        /// IsRefreshing drive ConnectionStatus and IsRefreshing through
        /// ConnectionMonitor_PropertyChanged.
        /// </summary>
        private readonly ConnectionMonitor auctionServiceConnectionMonitor;
        private readonly ConnectionMonitor directLinkProxyConnectionMonitor;

        /// <summary>
        /// Collapses a burst of settings edits into a single RefreshConnectionStatusAsync call.
        /// </summary>
        private readonly DeferredAction refreshDeferredAction;

        /// <summary>
        /// Holds the endless loop started by LoadAsync.
        /// </summary>
        private Task backgroundTask;

        /// <summary>
        /// Menu order is the listing entry first when allowed, then photography, shelving, picking,
        /// login and settings.
        /// </summary>
        public ObservableCollection<MenuItemBase> MenuItems { get; } = new ObservableCollection<MenuItemBase>();
        public LinkMenuItem ListingMenuItem { get; }
        public LinkMenuItem PhotographyMenuItem { get; }
        public LinkMenuItem ShelvingMenuItem { get; }
        public LinkMenuItem PickingMenuItem { get; }
        public LinkMenuItem LoginMenuItem { get; }
        public LinkMenuItem SettingMenuItem { get; }

        public override string Title => "Master";

        public string ClientUsername { get; private set; }
        public string UserInfoText { get; private set; }

        /// <summary>
        /// Shows "?" until a monitor first reports a change to IsConnected.
        /// </summary>
        private string _ConnectionStatus = "?";
        public string ConnectionStatus
        {
            get => _ConnectionStatus;
            set => SetProperty(ref _ConnectionStatus, value);
        }

        public AsyncCommand RefreshConnectionStatusCommand { get; }

        private bool _IsRefreshing;
        public bool IsRefreshing
        {
            get => _IsRefreshing;
            set => SetProperty(ref _IsRefreshing, value);
        }

        /// <summary>
        /// Read from settings once in the constructor and passed to the child view models; the
        /// background loop stores listing profiles and the shelving queue on it.
        /// </summary>
        public Appstate Appstate { get; private set; }

        public MainFlyoutViewModel(IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, IMetadataServiceClient metadataServiceClient, IDirectLinkServiceClient directLinkServiceClient,
            IAuthentication authentication, IPresentationService presentationService, BarcodeReader barcodeReader, ISettings settings, ScanLog scanLog, Func<Task<List<System.IO.Stream>>> getGalleryImages)
        {
            // Every dependency is required. barcodeReader and getGalleryImages are checked here
            // even though they are only passed on to child view models.
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            this.directLinkServiceClient = directLinkServiceClient ?? throw new ArgumentNullException(nameof(directLinkServiceClient));
            this.authentication = authentication ?? throw new ArgumentNullException(nameof(authentication));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));
            if (barcodeReader is null) throw new ArgumentNullException(nameof(barcodeReader));
            if (getGalleryImages is null) throw new ArgumentNullException(nameof(getGalleryImages));

            Appstate = (Appstate)settings.Appstate;
            // One sound player serves all the shelving and picking view models.
            var soundPlayer = new SoundPlayer(settings);
            loginViewModel = new LoginViewModel(authentication, presentationService, settings);

            // Built up front, so the listing model exists even when RefreshMenuItems later leaves
            // the listing entry out of the menu.
            ListingMenuItem = new LinkMenuItem(AppResources.Listing_Header, "item.png", typeof(ListingPage),
                CreateListingViewModel(metadataServiceClient, barcodeReader, getGalleryImages));
            // The photography and shelving pages get factories rather than finished models, so
            // each call builds a new view model for the chosen mode.
            PhotographyMenuItem = new LinkMenuItem(AppResources.Photography_Header, "camera.png", typeof(PhotographySelectionPage),
                new PhotographySelectionViewModel(presentationService, auctionServiceClient,
                    () => new PhotographyViewModel(auctionServiceClient, directLinkServiceClient, presentationService, settings, barcodeReader, getGalleryImages),
                    () => new SellHoundScanViewModel(auctionServiceClient, directLinkServiceClient, presentationService, barcodeReader, settings)));
            ShelvingMenuItem = new LinkMenuItem(AppResources.Tracking_Header, "shelving.png", typeof(Views.Tracking.ShelvingSetupPage),
                new ShelvingSetupViewModel(presentationService,
                    () => new ShelvingViewModel(auctionServiceClient, presentationService, settings, soundPlayer, barcodeReader, scanLog, Appstate),
                    () => new TrackableDetailsViewModel(auctionServiceClient, presentationService, settings, soundPlayer, barcodeReader),
                    () => new ShelvingAuditViewModel(auctionServiceClient, presentationService, settings, soundPlayer, barcodeReader, scanLog),
                    () => new ShelvingByManifestViewModel(auctionServiceClient, presentationService, settings, soundPlayer, scanLog, Appstate, barcodeReader)));
            PickingMenuItem = new LinkMenuItem(AppResources.Picking_Header, "picking.png", typeof(PickingSetupPage),
                new PickingSetupViewModel(presentationService, Appstate, auctionServiceClient, settings, soundPlayer, barcodeReader, scanLog));
            // Login has no icon and opens modally rather than as an ordinary menu page.
            LoginMenuItem = new LinkMenuItem(AppResources.Login_Header, null, typeof(LoginPage), loginViewModel, displayModally: true);
            SettingMenuItem = new LinkMenuItem(AppResources.Settings_Header, "settings.png", typeof(SettingsPage),
                new SettingsViewModel(settings, authentication, presentationService, auctionServiceClient));

            // The listing entry is added by RefreshMenuItems once the permission is known.
            MenuItems.Add(PhotographyMenuItem);
            MenuItems.Add(ShelvingMenuItem);
            MenuItems.Add(PickingMenuItem);
            MenuItems.Add(LoginMenuItem);
            MenuItems.Add(SettingMenuItem);

            // Each monitor gets its service's availability check. Resume only starts the direct
            // link monitor when the direct link is enabled.
            auctionServiceConnectionMonitor = new ConnectionMonitor(auctionServiceClient.IsServiceAvailableAsync);
            directLinkProxyConnectionMonitor = new ConnectionMonitor(directLinkServiceClient.IsServiceAvailableAsync);
            // Both monitors share one handler, which reads both monitors' state whichever of them
            // raised the event.
            auctionServiceConnectionMonitor.PropertyChanged += ConnectionMonitor_PropertyChanged;
            directLinkProxyConnectionMonitor.PropertyChanged += ConnectionMonitor_PropertyChanged;

            // Typing a service address changes the setting on every key, so the status is checked
            // once the typing has paused.
            refreshDeferredAction = new DeferredAction(RefreshConnectionStatusAsync, TimeSpan.FromSeconds(2));
            settings.PropertyChanged += (sender, e) =>
            {
                // Only the service address and the direct link switch affect reachability; every
                // other settings change is ignored here.
                if (e.PropertyName == nameof(ISettings.AuctionServiceAddress) || e.PropertyName == nameof(ISettings.IsDirectLinkEnabled))
                {
                    refreshDeferredAction.Request();
                }
            };

            // Lets the UI ask for a check at once, without the two-second wait of the deferred
            // action.
            RefreshConnectionStatusCommand = new AsyncCommand(RefreshConnectionStatusAsync);
            // Raised on login or logout; see Authentication_CredentialsChanged.
            authentication.CredentialsChanged += Authentication_CredentialsChanged;
        }

        /// <summary>
        /// Signs in with the stored credentials first. Any of the four failure results opens a new
        /// login model modally, built with the extra true flag, and the navigation call is awaited.
        /// Results not listed in the switch are ignored. Everything after the switch runs whether
        /// or not sign-in worked: the user text comes from stored credentials, the menu is checked,
        /// the monitors start and the background loop begins.
        /// </summary>
        public async Task LoadAsync()
        {
            var result = await authentication.LoginAsync();

            switch (result)
            {
                case AuthenticateResult.NoCredentials:
                case AuthenticateResult.InvalidCredentials:
                case AuthenticateResult.OtherError:
                case AuthenticateResult.AuctionsNotEnabled:

                    await presentationService.NavigateToModalAsync(new LoginViewModel(authentication, presentationService, settings, true));
                    break;

                case AuthenticateResult.Success:
                    break;
            }

            // When nothing is stored, BuildUserInfoText is skipped and the user text stays unset.
            var token = await Authentication.GetStoredCredentialsAsync();
            if (token is not null)
            {
                BuildUserInfoText(token);
            }
            
            await RefreshMenuItems();

            // The monitors are started before the loop, because a pass does no work unless the
            // auction monitor reports a connection.
            Resume();
            // Task.Run puts the endless loop on the thread pool so that LoadAsync can return.
            backgroundTask = Task.Run(BackgroundProcessing);

            try
            {
                PickingLockFile.UnlockItemsAsync(auctionServiceClient);
            } catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// The listing page's model with the phone's services: no label printer or scale, the
        /// SkiaSharp image editor, and the product editor built per product.
        /// </summary>
        private ListingViewModel CreateListingViewModel(IMetadataServiceClient metadataServiceClient, BarcodeReader barcodeReader, Func<Task<List<System.IO.Stream>>> getGalleryImages)
        {
            var labelPrinter = new DeviceLabelPrinter();
            var directLinkService = new DeviceDirectLinkService();
            var imageEditorFactory = new ImageEditorFactory();
            var scaleHelper = new DeviceScaleHelper();

            // Each product edit builds its own editor graph. The label printer, direct link
            // service, image editor factory and scale helper are made once above and shared by
            // every editor. Each photo taker adds captured images to the picker it was built for.
            return new ListingViewModel(auctionServiceClient, categoryTree, labelPrinter, Appstate, directLinkService, presentationService,
                (product, isInReview, isReadOnly) => new ProductEditViewModel(product, auctionServiceClient, metadataServiceClient, categoryTree, Appstate, labelPrinter, presentationService, directLinkService,
                    new CategoryAttributesViewModel(auctionServiceClient, metadataServiceClient, (CategoryTree)categoryTree, presentationService),
                    new CategorySelectionAbstractionViewModel(auctionServiceClient, categoryTree, product.Categories.Value),
                    new ImagesPickerViewModel(auctionServiceClient, presentationService,
                        () => new ImageEditViewModel(imageEditorFactory, Appstate, auctionServiceClient),
                        picker => new PhotoTaker(presentationService, settings, (data, photoType) => picker.AddNewImage(data), (stream, photoType) => picker.AddNewImageAsync(stream), getGalleryImages)),
                    scaleHelper,
                    (marketplace, htmlTemplates, generateHtml) => new ProductHtmlTemplateViewModel(marketplace, htmlTemplates, generateHtml, presentationService),
                    isInReview, isReadOnly),
                // The listing page has no list to update after a sort; the sorting model closes itself.
                (item, accountSettings) => new ItemSortingViewModel(item, auctionServiceClient, labelPrinter, Appstate, categoryTree, presentationService, accountSettings, e => Task.CompletedTask));
        }

        /// <summary>
        /// Removing the entry first makes the method repeatable: the listing entry never appears
        /// twice, and it disappears when the setting is off. If the setting is on but the user
        /// lacks the adding-items permission, the user is told and the setting is switched off, so
        /// later calls leave the entry out without alerting again.
        /// </summary>
        private async Task RefreshMenuItems()
        {
            MenuItems.Remove(ListingMenuItem);

            if (settings.EnableListingPage)
            {
                if (auctionServiceClient.CheckPermissions(UserPermission.AddingItems))
                {
                    MenuItems.Insert(0, ListingMenuItem);
                }
                else
                {
                    await presentationService.ShowAlertAsync(AppResources.ListingPermission_Notification);

                    settings.EnableListingPage = false;
                }
            }
        }


        /// <summary>
        /// The method is async void, so the whole body sits in a try/catch; an exception escaping
        /// here would reach no caller. A null token (logout) only resets the user text. A new token
        /// also refreshes the connection status, wakes the background loop and rechecks the listing
        /// entry against the new user's permissions.
        /// </summary>
        private async void Authentication_CredentialsChanged(object sender, Neatoken e)
        {
            try
            {
                // This also resets ProfilesFlag, so the next background pass fetches listing
                // profiles for this user.
                BuildUserInfoText(e);

                if (e is not null)
                {
                    await RefreshConnectionStatusAsync();
                    PumpBackgroundProcess();
                    await RefreshMenuItems();
                }
            } catch(Exception ex)
            {
                Logger.LogException(ex);
            }
        }
                 
        
        /// <summary>
        /// Starts at DateTime.MinValue, so the first call always passes the 20-minute check.
        /// </summary>
        private DateTime lastCheckedMinVersion;

        /// <summary>
        /// Runs at most one real check every 20 minutes. The timestamp is set only after
        /// authentication succeeds, so calls made while signed out keep retrying. Example: a check
        /// at 10:00 makes a call at 10:15 return at once, and a call at 10:21 checks again. When
        /// the Android minimum version from the login token is ahead of the installed version, the
        /// user is alerted, the store page is opened and the app quits.
        /// </summary>
        public async Task CheckMinVersionAsync()
        {
            if ((DateTime.UtcNow - lastCheckedMinVersion) < TimeSpan.FromMinutes(20))
            {
                // Recently checked
                return;
            }

            if (!await auctionServiceClient.TryAuthenticateAsync())
            {
                // Not logged in
                return;
            }

            lastCheckedMinVersion = DateTime.UtcNow;
            var minVersion = auctionServiceClient.Neatoken.Info.MinimumRequiredVersionAndroid.Value;
            var distVersion = VersionTracking.CurrentVersion;

            // A positive result is taken to mean the minimum is ahead of the installed version; a
            // zero or negative result does nothing.
            var compareResult = VersionString.Compare(minVersion, distVersion);

            if (compareResult > 0)
            {
                // Update is required
                
                await presentationService.ShowAlertAsync(
                    AppResources.UpdateRequired_Notification1,
                    AppResources.UpdateRequired_Notification2);

                // DependencyService supplies the platform's implementation of the message
                // interface, which opens the store page.
                DependencyService.Get<Zalvira.UI.IMessage>().LaunchAppStoreWithAppPage();

                Xamarin.Forms.Application.Current.Quit();
            }
        }


        /// <summary>
        /// Stops polling on both monitors. The background loop is not stopped and keeps its
        /// 30-second cycle.
        /// </summary>
        public void Suspend()
        {
            auctionServiceConnectionMonitor.Stop();
            directLinkProxyConnectionMonitor.Stop();
        }

        /// <summary>
        /// Called by LoadAsync. Turning the direct link on later does not start its monitor here,
        /// because the settings handler only schedules a refresh.
        /// </summary>
        public void Resume()
        {
            auctionServiceConnectionMonitor.Start();

            if (settings.IsDirectLinkEnabled)
            {
                directLinkProxyConnectionMonitor.Start();
            }
        }

        /// <summary>
        /// A null token clears the username and shows the signed-out text. Otherwise the text is
        /// the user name followed by a fixed resource text. Both properties have private setters
        /// without notification, so the changes are announced here by hand. Resetting ProfilesFlag
        /// makes the background loop fetch listing profiles again.
        /// </summary>
        private void BuildUserInfoText(Neatoken token)
        {
            if (token is null)
            {
                ClientUsername = null;
                UserInfoText = AppResources.UserInfoText_1;
            }
            else
            {
                ClientUsername = token.ClientUserName;
                UserInfoText = token.UserName + " " + AppResources.UserInfoText_2;
            }

            NotifyPropertyChanged(nameof(ClientUsername));
            NotifyPropertyChanged(nameof(UserInfoText));
            ProfilesFlag = 0;
        }

        /// <summary>
        /// Checks the auction service and then the direct link, one after the other, so a failure
        /// in the first skips the second. Errors are logged and not rethrown, because this runs
        /// from the deferred action, a command and an async void handler.
        /// </summary>
        private async Task RefreshConnectionStatusAsync()
        {
            try
            {
                await auctionServiceConnectionMonitor.RefreshAsync();
                await directLinkProxyConnectionMonitor.RefreshAsync();
            }catch(Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Property names are matched as strings: nameof(IsRefreshing) gives the same text as the
        /// monitor's own IsRefreshing property.
        /// </summary>
        private void ConnectionMonitor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IsRefreshing):
                    // Set while either monitor is busy, so the flag stays on until both have
                    // finished.
                    IsRefreshing = auctionServiceConnectionMonitor.IsRefreshing || directLinkProxyConnectionMonitor.IsRefreshing;
                    return;

                // The status is chosen in order: auction service down, then direct link down while
                // enabled, else connected. Example: with the auction service up and the direct
                // link down but disabled, the code reaches the connected text and also wakes the
                // background loop.
                case nameof(ConnectionMonitor.IsConnected):
                    if (!auctionServiceConnectionMonitor.IsConnected)
                    {
                        ConnectionStatus = AppResources.ConnectionStatus_2;
                        return;
                    }
                    else
                    {
                        if (!directLinkProxyConnectionMonitor.IsConnected && settings.IsDirectLinkEnabled)
                        {
                            ConnectionStatus = AppResources.ConnectionStatus_3;
                            return;
                        }else
                        {
                            // A working connection wakes the background loop now instead of after
                            // its 30-second wait.
                            PumpBackgroundProcess();
                        }
                    }
                    break;

                default:
                    // Other notices (HasChanges) say nothing about the connections.
                    return;
            }

            // Reached when the auction service is connected and the direct link is connected or
            // disabled. The early returns above skip it.
            ConnectionStatus = AppResources.ConnectionStatus_4;
        }

        /// <summary>
        /// Zero means the listing profiles still need fetching. The loop raises it after a fetch,
        /// and BuildUserInfoText resets it on each credentials change and in LoadAsync.
        /// </summary>
        private int ProfilesFlag = 0;
        /// <summary>
        /// Replaced at the start of each pass; PumpBackgroundProcess cancels it to cut the current
        /// wait short.
        /// </summary>
        private CancellationTokenSource backgroundProcessDelayCts;

        /// <summary>
        /// Runs background processing: category data loading, scan log sync, listing profiles and queued shelving actions.
        /// </summary>
        private async Task BackgroundProcessing()
        {
            // The loop never ends. A pass only does work while the auction monitor reports a
            // connection and credentials are stored. Any exception in a pass is logged and the
            // finally block still waits, so one failure costs one 30-second cycle and does not end
            // the loop.
            while (true)
            {
                // A fresh source is made for each pass, because a cancelled source cannot be used
                // for the next wait.
                backgroundProcessDelayCts = new CancellationTokenSource();

                try
                {
                    try
                    {
                        if (auctionServiceConnectionMonitor.IsConnected)
                        {
                            var userToken = await Authentication.GetStoredCredentialsAsync();

                            if (userToken is not null)
                            {
                                if (categoryTree.Status == CategoryTreeStatus.New && settings.EnableListingPage)
                                {
                                    // A stored login may have no token yet (refused sign-in): the tree
                                    // then loads without the Shopify and GoodwillFinds options.
                                    await categoryTree.LoadAsync(waitForCategoryAttributes: false, 
                                                                enableShopifyOptions: auctionServiceClient.Neatoken?.IsAuctionShopifyEnabled == true, 
                                                                enableGoodwillFindsOptions: auctionServiceClient.Neatoken?.IsAuctionGoodwillFindsEnabled == true);
                                }


                                // Scan log sync needs a signed-in client name, which
                                // BuildUserInfoText clears on logout.
                                if (!string.IsNullOrEmpty(ClientUsername))
                                {
                                    await scanLog.SyncChangesAsync();
                                }

                                // Runs once per login. If the fetch throws, ProfilesFlag stays 0
                                // and the next pass tries again.
                                if (ProfilesFlag == 0)
                                {
                                    var appState = Appstate;
                                    var listingProfiles = await auctionServiceClient.GetListingProfilesAsync();
                                    appState.AccountListingProfiles = listingProfiles;
                                    ProfilesFlag++;
                                }

                                // Works on a copy of Appstate's list, and the finally blocks write
                                // the copy back. Only the head entry is handled per pass, so five
                                // entries that all succeed take five passes to clear, each 30
                                // seconds apart unless the loop is woken early.
                                var cachedShelvingActions = new Queue<CachedShelvingPayload>(Appstate.CachedShelvingActions);

                                if (cachedShelvingActions.Count > 0)
                                {
                                    var shelvingGroup = cachedShelvingActions.Dequeue();

                                    if (shelvingGroup.trackableBarcode is AuctionItemBarcode barcode)
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // An item ID of 0 or below is logged and dropped
                                                // without a service call.
                                                if (barcode.ItemID <= 0)
                                                {
                                                    await scanLog.InsertLogAsync(new SqliteScanLogEntry { Barcode = "Invalid", Context = "Background Shelving Queue", Message = "An item with and invalid item ID has been purged from the Background Shelving Queue" });
                                                }
                                                else
                                                {
                                                    await auctionServiceClient.SetItemWarehouseLocationAsync(barcode, shelvingGroup.WarehouseLocation);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                // A failed entry is counted. Below MaximumAttempts
                                                // it goes to the back of the queue; otherwise it is
                                                // dropped. Example: an entry with 0 attempts fails
                                                // and becomes 1, and if 1 is below the maximum it is
                                                // retried after the other entries.
                                                shelvingGroup.ShelvingAttempts++;

                                                if (shelvingGroup.ShelvingAttempts < CachedShelvingPayload.MaximumAttempts)
                                                {
                                                    cachedShelvingActions.Enqueue(shelvingGroup);

                                                    await scanLog.InsertLogAsync(new SqliteScanLogEntry { Barcode = ((AuctionBarcode)shelvingGroup.trackableBarcode).Barcode1D, Context = "Background Shelving Queue", Message = "Background Shelving queue has failed to shelve this trackable after 3 attempts." });
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            // Written back whether the call succeeded, failed or
                                            // was skipped, so Appstate reflects the dequeue or the
                                            // re-queue.
                                            Appstate.CachedShelvingActions = cachedShelvingActions;
                                        }
                                    }
                                    else if (shelvingGroup.trackableBarcode is AuctionContainerBarcode containerBarcode)
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // Container barcodes are sent as a payload, with no
                                                // ID check before the call; failures follow the same
                                                // retry rule as items.
                                                await auctionServiceClient.SetContainerWarehouseLocation(new AuctionContainerBarcodePayload
                                                {
                                                    Barcode = containerBarcode,
                                                    WarehouseLocation = shelvingGroup.WarehouseLocation
                                                });
                                            }
                                            catch (Exception)
                                            {
                                                shelvingGroup.ShelvingAttempts++;

                                                if (shelvingGroup.ShelvingAttempts < CachedShelvingPayload.MaximumAttempts)
                                                {
                                                    cachedShelvingActions.Enqueue(shelvingGroup);

                                                    await scanLog.InsertLogAsync(new SqliteScanLogEntry { Barcode = ((AuctionBarcode)shelvingGroup.trackableBarcode).Barcode1D, Context = "Background Shelving Queue", Message = "Background Shelving queue has failed to shelve this trackable after 3 attempts." });
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            Appstate.CachedShelvingActions = cachedShelvingActions;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        Logger.LogException(ex1);
                    }
                }
                finally
                {
                    try
                    {
                        // This is the 30-second wait. PumpBackgroundProcess cancels it and the
                        // exception is swallowed, so the next pass starts at once.
                        await Task.Delay(30_000, backgroundProcessDelayCts.Token);
                    }
                    catch (OperationCanceledException)
                    { }
                }
            }
        }

        /// <summary>
        /// Kicks off the background process.
        /// </summary>
        public void PumpBackgroundProcess()
        {
            // Cancels only a source that exists and is not already cancelled. Before the loop's
            // first pass the source is null, and the call does nothing. Several calls during one
            // wait start just one early pass.
            if (!(backgroundProcessDelayCts?.IsCancellationRequested ?? true))
            {
                backgroundProcessDelayCts.Cancel();
            }
        }
    }
}
