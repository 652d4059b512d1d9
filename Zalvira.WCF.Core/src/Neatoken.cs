/*
 * Holds one client's authentication token in a form that can be serialized over a data contract
 * and bound to a UI. It carries the token id, user names, the password in secure and plain form,
 * device and client ids, an expiry, authorization flags, a NeatokenData session record and the
 * list of purchased marketplaces. Every setter except Marketplaces goes through SetProperty, which
 * raises PropertyChanged only when the stored value actually changes. Most getters return a
 * default in place of an unset field, and Info and Marketplaces create and keep an empty instance
 * on first read. The token converts to and from NeatokenSlim, which keeps only the id, the names
 * and the plain password. Its constructors can copy credentials from another token and record an
 * exception's text for the client.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.Serialization;
using MivoTec.Common;
using System.ComponentModel;
using System.Text;
using System.Security.Cryptography;
using MivoTec.Common.Auction;

namespace Zalvira.WCF.Core
{
	[DataContract]
	[Serializable]
	public class Neatoken : INotifyPropertyChanged
	{
		/// <summary>
		/// Marked NonSerialized so that subscribers are not written out with binary serialization;
		/// a deserialized token starts with no subscribers.
		/// </summary>
		[NonSerialized]
		private PropertyChangedEventHandler _PropertyChanged;

		#region -------------------------------------------------------------- | INotifyPropertyChanged | --------------------------------------------------------------

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Skips a delegate already in the invocation list, so subscribing the same handler
				// twice still gives one notification per change. Delegate equality means the same
				// method on the same target.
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

		/// <summary>
		/// Public, with an explicit sender, so that derived values such as HasExpired can be
		/// announced from outside SetProperty.
		/// </summary>
		public void NotifyPropertyChanged(object sender, string propertyName) => _PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));

		/// <summary>
		/// Returns whether the field changed. The test is object.Equals, so strings compare by
		/// value but SecureString and lists compare by reference. Setting UserName from "a" to "a"
		/// returns false and raises nothing.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			if (object.Equals(storage, value))
				return false;

			storage = value;
			this.NotifyPropertyChanged(this, propertyName);
			return true;
		}
		#endregion -------------------------------------------------------------- | INotifyPropertyChanged | --------------------------------------------------------------

		private Guid? _ZalviraTokenID;
		private string _UserName;
		private string _ClientUserName;
		private SecureString _Password;
		private string _UnsecurePassword;
		private string _DeviceID;
		private string _ClientID;
		private NeatokenData _Info;
		private DateTime? _Expires;
		private bool _HasBeenAuthenticated;
		private bool? _IsAuthorized;
		private bool? _IsServerRequest;
		private List<Marketplace> _Marketplaces;

		public override string ToString()
		{
			// Fields are tab-separated, and an unset id prints as Guid.Empty.
			return string.Join("\t", ZalviraTokenID, ClientUserName, UserName);
		}

		/// <summary>
		/// The parameter must not be null. The id becomes the Guid's default string form.
		/// UnsecurePassword is read through its getter, so when only Password was set it is rebuilt
		/// from the secure string.
		/// </summary>
		public static implicit operator NeatokenSlim(Neatoken p) => new NeatokenSlim
		{
			ZalviraTokenID = p.ZalviraTokenID.ToString(),
			ClientUserName = p.ClientUserName,
			UserName = p.UserName,
			UnsecurePassword = p.UnsecurePassword
		};

		/// <summary>
		/// Inverse of the implicit conversion. Guid.Parse throws when ts.ZalviraTokenID is null or
		/// not a valid Guid.
		/// </summary>
		public static Neatoken FromAuthString(NeatokenSlim ts) => new Neatoken
		{
			ZalviraTokenID = Guid.Parse(ts.ZalviraTokenID),
			ClientUserName = ts.ClientUserName,
			UserName = ts.UserName,
			UnsecurePassword = ts.UnsecurePassword
		};

		#region *** Properties ***
        /// <summary>
        /// The field is nullable, so an unset token reads Guid.Empty. Assigning Guid.Empty to an
        /// unset token still counts as a change, because null and Guid.Empty differ.
        /// </summary>
        [DataMember]
        public Guid ZalviraTokenID { get => _ZalviraTokenID ?? Guid.Empty; set => this.SetProperty(ref _ZalviraTokenID, value); }

		[DataMember]
		public string UserName { get => _UserName ?? string.Empty; set => this.SetProperty(ref _UserName, value); }

		/// <summary>
		/// Only the read is trimmed: storing " bob " keeps the spaces in the field, but the getter
		/// returns "bob".
		/// </summary>
		[DataMember]
		public string ClientUserName { get => _ClientUserName?.Trim() ?? string.Empty; set => this.SetProperty(ref _ClientUserName, value); }

		/// <summary>
		/// Used versus UnsecurePassword if you want to bind.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public SecureString Password { get => _Password ?? string.Empty.ToSecureString(); set => this.SetProperty(ref _Password, value); }

		/// <summary>
		/// Used versus Password if you want to bind.
		/// </summary>
		[DataMember]
		public string UnsecurePassword { get => _UnsecurePassword ?? Password.ToUnsecureString(); set => this.SetProperty(ref _UnsecurePassword, value); }
		/// <summary>
		/// With EmitDefaultValue false, a null value is left out of the payload. The getter itself
		/// never returns null.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
        public string DeviceID { get => _DeviceID ?? string.Empty; set => this.SetProperty(ref _DeviceID, value); }
        [DataMember(EmitDefaultValue = false)]
        public string ClientID { get => _ClientID ?? string.Empty; set => this.SetProperty(ref _ClientID, value); }

		/// <summary>
		/// Assigning null clears the field, but the next read creates and keeps a new empty
		/// NeatokenData.
		/// </summary>
		[DataMember]
		public NeatokenData Info { get => _Info ?? (_Info = new NeatokenData()); set => this.SetProperty(ref _Info, value); }

		[DataMember(EmitDefaultValue = false)]
		public DateTime Expires
		{
			// When unset, Expires reads as SqlDateTime.MinValue, the earliest date a SQL Server
			// datetime column accepts, so an unset token counts as expired.
			get => _Expires ?? SqlDateTime.MinValue.Value;
			set
			{
				// HasExpired is derived from Expires, so it is announced only when Expires really
				// changed.
				if (this.SetProperty(ref _Expires, value))
				{
					this.NotifyPropertyChanged(this, nameof(this.HasExpired));
				}
			}
		}

		/// <summary>
		/// Compares against local time. Expires is not converted, so it should be stored in local
		/// time as well.
		/// </summary>
		public bool HasExpired => this.Expires < DateTime.Now;

		/// <summary>
		/// has been made true if the token has been authenticated
		/// incase we had one in cache and need legit assurance that 
		/// the token has been authenticated
		/// </summary>
		[DataMember]
		public bool HasBeenAuthenticated { get => _HasBeenAuthenticated; set => this.SetProperty(ref _HasBeenAuthenticated, value); }

		/// <summary>
		/// if there is an exception on creation of the token. 
		/// We want to pass the exception to the client
		/// we need the string, because exceptions are not serializable.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public string ExceptionAsHTML { get; private set; }

		/// <summary>
		/// if there is an exception on creation of the token. 
		/// We want to pass the exception to the client
		/// we need the string, because exceptions are not serializable.
		/// 
		/// Show this to the user to let them know what went wrong.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public string ExceptionAsString { get; private set; }

		/// <summary>
		/// Nullable, so the state of never having been set stays distinct from false.
		/// </summary>
		public bool? IsAuthorized
		{
			get => _IsAuthorized;
			set => this.SetProperty(ref _IsAuthorized, value);
		}

		/// <summary>
		/// The getter never returns null. An unset value and false both read false, while the
		/// setter still stores null, true or false.
		/// </summary>
		public bool? IsServerRequest { get => _IsServerRequest.HasValue && _IsServerRequest.Value; set => this.SetProperty(ref _IsServerRequest, value); }

		/// <summary>
		/// return base-64 string of the SHA-256 hash of the unsecure password.
		/// </summary>
		public string HashedPassword
		{
			get
			{
				// UTF-8 bytes of the plain password are hashed with SHA-256. The 32-byte digest
				// becomes a 44-character Base64 string, and an empty password still yields a fixed
				// hash.
				byte[] data = Encoding.UTF8.GetBytes(this.UnsecurePassword);
				SHA256Managed sha = new SHA256Managed();
				data = sha.ComputeHash(data);
				return Convert.ToBase64String(data);
			}
		}
		#endregion *** Properties ***

		/// <summary>
		/// Case-insensitive through ToLower, which uses the current culture. ClientUserName is
		/// trimmed by its getter but UserName is not, so " Bob" against "bob" matches while "bob "
		/// against "Bob" does not.
		/// </summary>
		public bool UserNamesMatch => this.ClientUserName.ToLower() == this.UserName.ToLower();

		/// <summary>
		/// Info is never null when read, so a token without session data returns false instead of
		/// throwing.
		/// </summary>
		public bool HasMarkets => this.Info.EnabledMarketplaceTypes.Count > 0;

		public void ClearUneededDataForTransport()
		{
			// Both getters recreate empty instances on their next read, so after this call the
			// members read as empty rather than null.
			this.Info = null;
			this.Marketplaces = null;
          }

		/// <summary>
		/// Marketplaces that that client purchased
		/// </summary>
		[DataMember]
		public List<Marketplace> Marketplaces
		{
			// The setter writes the field directly, so replacing the list raises no
			// PropertyChanged.
			get => _Marketplaces ?? (_Marketplaces = new List<Marketplace>()); set => _Marketplaces = value;
		}

		/// <summary>
		/// Keeps only enabled marketplaces whose type is not an auction type, in list order.
		/// </summary>
		public List<MarketplaceTypes> ActiveMarketplaceTypes => this.Marketplaces
			.Where(i => !i.MarketplaceType.IsAuctionType() && i.isEnabled)
			.Select(i => i.MarketplaceType).ToList();

		/// <summary>
		/// The auction counterpart of ActiveMarketplaceTypes, sorted by each type's DisplayName.
		/// </summary>
		public List<MarketplaceTypes> ActiveAuctionTypes => this.Marketplaces
			.Where(i => i.MarketplaceType.IsAuctionType() && i.isEnabled)
			.OrderBy(i => i.MarketplaceType.DisplayName())
			.Select(i => i.MarketplaceType).ToList();
          



		/// <summary>
		/// Returns false when the module is not in Info's installed list, as do the three checks
		/// below for their modules.
		/// </summary>
		public bool IsAuctionsEnabled => this.Info?.AppModulesInstalled?.Contains(AppModuleType.Auctions) ?? false;

		public bool IsAuctionSgwEnabled => this.Info?.AppModulesInstalled?.Contains(AppModuleType.AuctionSgw) ?? false;

		public bool IsAuctionShopifyEnabled => this.Info?.AppModulesInstalled?.Contains(AppModuleType.AuctionsShopify) ?? false;

		public bool IsAuctionGoodwillFindsEnabled => this.Info?.AppModulesInstalled?.Contains(AppModuleType.AuctionsGWF) ?? false;



        /// <summary>
        /// ctor only used for deserializing objects
        /// </summary>
        public Neatoken()
		{
		}

		/// <summary>
		/// initializes a and sets the username to the parameter.
		/// </summary>
		/// <param name="clientUsername"></param>
		/// <param name="username"></param>
		public Neatoken(string clientUsername, string username = null)
		{
			// When no username is given it defaults to the client user name. This is the only
			// constructor that sets IsServerRequest.
			UserName = username ?? clientUsername;
			ClientUserName = clientUsername;
			IsServerRequest = true;
		}

		public Neatoken(string username, string clientUserName, string password)
		{
			UserName = username;
			ClientUserName = clientUserName;
			// When password is null both fields stay unset, so the getters fall back to their
			// empty defaults.
			Password = password == null ? null : password.ToSecureString();
			UnsecurePassword = password;
		}

		/// <summary>
		/// initializes 
		/// </summary>
		/// <param name="token"></param>
		public Neatoken(Neatoken token)
		{
			// A null source yields a token with all defaults. Only the credentials and DeviceID
			// are copied; the id, Info, Expires, flags and marketplaces are not.
			if (token == null) return;
			this.UserName = token.UserName;
			this.ClientUserName = token.ClientUserName;
			this.Password = token.Password;
			this.UnsecurePassword = token.UnsecurePassword;
			this.DeviceID = token.DeviceID;
		}

		/// <summary>
		/// source defaults to the calling member's name. A null token returns before the exception
		/// is recorded, so both exception strings stay null.
		/// </summary>
		public Neatoken(Neatoken token, Exception ex, [CallerMemberName] string source = null)
		{
			if (token == null) return;
			this.UserName = token.UserName;
			this.ClientUserName = token.ClientUserName;
			this.Password = token.Password;
			this.UnsecurePassword = token.UnsecurePassword;
			this.DeviceID = token.DeviceID;

			if (ex != null)
			{
				this.ExceptionAsHTML = ex.ToHTMLDoc(source);
				// Uses the innermost exception's message, so the text refers to the root cause
				// rather than to a wrapper.
				this.ExceptionAsString = ex.GetBaseException().Message;
			}
		}


        /// <summary>
        /// Returns the stored OrderDate of the marketplace matching the auction type. When none is
        /// stored, the fallback counts back from UTC now: one year for Shopgoodwill, GWF and
        /// Shopify, and six days for WebAuction.
        /// </summary>
        public DateTime GetOrdersDownloadDate(AuctionTypes auctionType)
        {
            switch (auctionType)
            {
                case AuctionTypes.Shopgoodwill:
                case AuctionTypes.GWF:
                case AuctionTypes.Shopify:
                    Marketplace sgwFolder = Marketplaces.Get(auctionType);
                    if (sgwFolder.OrderDate == null)
                    {
                        return DateTime.UtcNow.AddYears(-1);
                    }
                    else
                    {
                        return (DateTime)sgwFolder.OrderDate.Value;
                    }
                case AuctionTypes.WebAuction:
                    Marketplace webAuctionFolder = Marketplaces.Get(auctionType);
                    if (webAuctionFolder.OrderDate == null)
                    {
                        return DateTime.UtcNow.AddDays(-6);
                    }
                    else
                    {
                        return (DateTime)webAuctionFolder.OrderDate.Value;
                    }

                default:
                    // Any other AuctionTypes value throws, so each new auction type needs its own
                    // case here and in SetOrdersDownloadDate.
                    throw new Exception($"the {auctionType} is not implemented");
            }
        }

        /// <summary>
        /// All four supported types share one branch. The date is written onto the Marketplace
        /// object found in the list, and the token raises no PropertyChanged.
        /// </summary>
        public void SetOrdersDownloadDate(AuctionTypes auctionType, DateTime value)
        {
            switch (auctionType)
            {
                case AuctionTypes.Shopgoodwill:
                case AuctionTypes.GWF:
                case AuctionTypes.Shopify:
                case AuctionTypes.WebAuction:
                    Marketplace folder = Marketplaces.Get(auctionType);
                    folder.OrderDate = value;
                    break;
                default:
                    throw new Exception($"the {auctionType} is not implemented");
            }
        }
    }
}
