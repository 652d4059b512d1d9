/*
 * Holds the per-session account data attached to a token: a session key, credentials, enabled
 * marketplace types, installed app modules, last-updated dates, email, minimum client versions,
 * permissions and the server and database connection strings. It uses the same duplicate-guarded
 * PropertyChanged pattern as Neatoken, and SetProperty announces only real changes. The list
 * getters create and keep empty lists, and SessionGuid creates its own key on first read. The
 * connection strings carry no DataMember, so the data contract does not send them. Most of them
 * throw when read before being set. The ShouldSerializeX methods follow the naming pattern that
 * serializers such as XmlSerializer and Json.NET use to skip empty values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using MivoTec.Common;


namespace Zalvira.WCF.Core
{
    [DataContract]
    [Serializable]
    public class NeatokenData : INotifyPropertyChanged
    {
        /// <summary>
        /// Excluded from binary serialization, so a deserialized instance starts with no
        /// subscribers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;

        #region -------------------------------------------------------------- | INotifyPropertyChanged | --------------------------------------------------------------

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Ignores a handler that is already subscribed, so one change gives it one
                // notification.
                if (_PropertyChanged == null || !_PropertyChanged.GetInvocationList().Contains(value))
                {
                    this._PropertyChanged += value;
                }
            }
            remove
            {
                this._PropertyChanged -= value;
            }
        }

        public void NotifyPropertyChanged(object sender, string propertyName) => _PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Lists compare by reference, so reassigning the same list raises nothing, and adding
            // items to a list never raises PropertyChanged.
            if (object.Equals(storage, value))
                return false;

            storage = value;
            this.NotifyPropertyChanged(this, propertyName);
            return true;
        }
        #endregion -------------------------------------------------------------- | INotifyPropertyChanged | --------------------------------------------------------------


        /// <summary>
        /// Nullable so that the SessionGuid getter can tell an unset key apart.
        /// </summary>
        private Guid? _SessionGuid;

        private string _UserName, _Password;
        private List<MarketplaceTypes> _EnabledMarketplaceTypes;
        private List<AppModuleType> _AppModulesInstalled;
        private List<DateLastUpdated> _DateLastUpdated;

        private string _Email;
        private string _AccountStatus;

        private string _ServerAddress, _DatabaseName,
            _ClientInventoryEntityContainerConnection, _ShippingTemplateEntityContainerConnection, _AuctionEntityContainerConnection, _AuctionEntityContainerMirrorConnection, _AuctionReportingConnection,
            _ClientEntityContainerConnection, _DecisionTreeEntityContainerConnection, _EbayEntityContainerConnection, _RakutenEntityContainerConnection, _WarehouseEntityContainerConnection,
            _ShippingEntityContainerConnection;
        #region *** Properties ***


        /// <summary>
        /// The unique key for this session
        /// </summary>
        [DataMember]
        public Guid SessionGuid { get => (_SessionGuid == null || _SessionGuid == Guid.Empty) ? (this._SessionGuid = Guid.NewGuid()).Value : _SessionGuid.Value; set => this.SetProperty(ref _SessionGuid, value); }

        [DataMember]
        public string UserName { get => _UserName ?? string.Empty; set => this.SetProperty(ref _UserName, value); }
        [DataMember]
        public string Password { get => _Password ?? string.Empty; set => this.SetProperty(ref _Password, value); }

        [Obsolete("Use DateLastUpdated collection directly")]
        public DateTime ShippingProfileLastUpdated { get => DateTime.TryParse(this.DateLastUpdated?.Where(i => i.DateLastUpdatedType == "shippingProfileLastUpdated").FirstOrDefault()?.DateLastUpdatedValue, out DateTime r) ? r : default; }

        /// <summary>
        /// The three list getters below create and keep an empty list on first read, so callers can
        /// add to them without a null check.
        /// </summary>
        [DataMember]
        public List<MarketplaceTypes> EnabledMarketplaceTypes { get => _EnabledMarketplaceTypes ?? (_EnabledMarketplaceTypes = new List<MarketplaceTypes>()); set => this.SetProperty(ref _EnabledMarketplaceTypes, value); }

        [DataMember]
        public List<AppModuleType> AppModulesInstalled { get => _AppModulesInstalled ?? (_AppModulesInstalled = new List<AppModuleType>()); set => this.SetProperty(ref _AppModulesInstalled, value); }

        [DataMember]
        public List<DateLastUpdated> DateLastUpdated { get => _DateLastUpdated ?? (_DateLastUpdated = new List<DateLastUpdated>()); set => this.SetProperty(ref _DateLastUpdated, value); }

        [DataMember]
        public string Email { get => _Email; set => this.SetProperty(ref _Email, value); }

        /// <summary>
        /// Has no DataMember, so it is not part of the data contract.
        /// </summary>
        [Obsolete()]
        public string AccountStatus { get => _AccountStatus ?? string.Empty; set => this.SetProperty(ref _AccountStatus, value); }


        /// <summary>
        /// Defaults to a not-set NavigationObject through the initializer. DataContractSerializer
        /// does not run initializers, so a deserialized instance holds only what the payload
        /// supplies.
        /// </summary>
        [DataMember]
        public NavigationObject<string> MinimumRequiredVersionWindows { get; set; } = NavigationObject.CreateNotSet<string>();
        [DataMember]
        public NavigationObject<string> MinimumRequiredVersionAndroid { get; set; } = NavigationObject.CreateNotSet<string>();

        [DataMember]
        public NavigationObject<List<UserPermission>> UserPermissions { get; set; } = NavigationObject.CreateNotSet<List<UserPermission>>();



        // =============================================== ** Connections ** ===============================================

        public string ServerAddress { get => _ServerAddress ?? string.Empty; set => this.SetProperty(ref _ServerAddress, value); }
        /// <summary>
        /// ServerAddress and DatabaseName read as empty strings when unset.
        /// </summary>
        public string DatabaseName { get => _DatabaseName ?? string.Empty; set => this.SetProperty(ref _DatabaseName, value); }
        public string ClientInventoryEntityContainerConnection
        {
            // Reading this before it is set throws an Exception that names the property. The other
            // connection getters that use ?? throw behave the same way.
            get => _ClientInventoryEntityContainerConnection ?? throw new Exception($"{nameof(this.ClientInventoryEntityContainerConnection)} is not set");
            set => this.SetProperty(ref _ClientInventoryEntityContainerConnection, value);
        }

        public string ShippingTemplateEntityContainerConnection
        {
            get => _ShippingTemplateEntityContainerConnection ?? throw new Exception($"{nameof(this.ShippingTemplateEntityContainerConnection)} is not set");
            set => this.SetProperty(ref _ShippingTemplateEntityContainerConnection, value);
        }

        public string AuctionEntityContainerConnection
        {
            get => _AuctionEntityContainerConnection ?? throw new Exception($"{nameof(this.AuctionEntityContainerConnection)} is not set");
            set => this.SetProperty(ref _AuctionEntityContainerConnection, value);
        }

        public string AuctionEntityContainerMirrorConnection
        {
            get => _AuctionEntityContainerMirrorConnection ?? throw new Exception($"{nameof(this.AuctionEntityContainerMirrorConnection)} is not set");
            set => this.SetProperty(ref _AuctionEntityContainerMirrorConnection, value);
        }

        public string AuctionReportingConnection
        {
            // Falls back to the auction connection's raw field. It can therefore return null
            // without throwing, where AuctionEntityContainerConnection would throw.
            get => _AuctionReportingConnection ?? _AuctionEntityContainerConnection;
            set => this.SetProperty(ref _AuctionReportingConnection, value);
        }

        /// <summary>
        /// Returns null when unset instead of throwing.
        /// </summary>
        public string ClientEntityContainerConnection { get => _ClientEntityContainerConnection; set => this.SetProperty(ref _ClientEntityContainerConnection, value); }

        public string DecisionTreeEntityContainerConnection { get => _DecisionTreeEntityContainerConnection ?? throw new Exception($"{nameof(this.DecisionTreeEntityContainerConnection)} is not set"); set => this.SetProperty(ref _DecisionTreeEntityContainerConnection, value); }
        public string EbayEntityContainerConnection { get => _EbayEntityContainerConnection ?? throw new Exception($"{nameof(this.EbayEntityContainerConnection)} is not set"); set => this.SetProperty(ref _EbayEntityContainerConnection, value); }
        public string RakutenEntityContainerConnection { get => _RakutenEntityContainerConnection ?? throw new Exception($"{nameof(this.RakutenEntityContainerConnection)} is not set"); set => this.SetProperty(ref _RakutenEntityContainerConnection, value); }
        public string WarehouseEntityContainerConnection { get => _WarehouseEntityContainerConnection ?? throw new Exception($"{nameof(this.WarehouseEntityContainerConnection)} is not set"); set => this.SetProperty(ref _WarehouseEntityContainerConnection, value); }
        public string ShippingEntityContainerConnection { get => _ShippingEntityContainerConnection ?? throw new Exception($"{nameof(this.ShippingEntityContainerConnection)} is not set"); set => this.SetProperty(ref _ShippingEntityContainerConnection, value); }


        // =============================================== > Should Serialize < ===============================================
        public bool ShouldSerializeServerAddress() => !string.IsNullOrEmpty(this._ServerAddress);
        /// <summary>
        /// These checks read the backing fields rather than the getters, so they never throw on
        /// unset values. A null and an empty string are both skipped.
        /// </summary>
        public bool ShouldSerializeDatabaseName() => !string.IsNullOrEmpty(this._DatabaseName);
        public bool ShouldSerializeAuctionEntityContainerConnection() => !string.IsNullOrEmpty(this._AuctionEntityContainerConnection);
        public bool ShouldSerializeClientInventoryEntityContainerConnection() => !string.IsNullOrEmpty(this._ClientInventoryEntityContainerConnection);
        public bool ShouldSerializeShippingTemplateEntityContainerConnection() => !string.IsNullOrEmpty(this._ShippingTemplateEntityContainerConnection);
        public bool ShouldSerializeClientEntityContainerConnection() => !string.IsNullOrEmpty(this._ClientEntityContainerConnection);
        public bool ShouldSerializeDecisionTreeEntityContainerConnection() => !string.IsNullOrEmpty(this._DecisionTreeEntityContainerConnection);
        public bool ShouldSerializeEbayEntityContainerConnection() => !string.IsNullOrEmpty(this._EbayEntityContainerConnection);
        #endregion *** Properties ***
    }
}
