/*
 * Defines the data types the auction service exchanges: blacklists, blocked shipping options,
 * buildings, a building node, order document links and cached shelving payloads. Most types derive
 * from Zalvira.WCF.Core.Poco and call its constructor with true. Their properties keep a private
 * backing field and pass every write to the base SetProperty method. Members to be serialized are
 * marked DataMember. AuthenticateOrderDoc and CachedShelvingPayload do not derive from Poco and
 * use plain auto-properties.
 */
using Zalvira.Biz.Barcodes;
using System.Runtime.Serialization;


namespace Zalvira.WCF.Auction.Biz
{
	/// <summary>
	/// A plain holder with no Poco base and no DataMember marks. imageID is nullable, so a document
	/// can carry a Url with no image id.
	/// </summary>
	public class AuthenticateOrderDoc
	{
		public string Url { get; set; }
		public int? imageID { get; set; }
	}


	public class Blacklist : Zalvira.WCF.Core.Poco
	{
		public Blacklist() : base(true) { }


		[DataMember]
		public int BlacklistID { get; set; }

		[DataMember]
		public MivoTec.Common.Auction.AuctionTypes Marketplace { get; set; }

		[DataMember]
		public string Body { get; set; } = "";
	}



	public class BlockedShippingOption : Zalvira.WCF.Core.Poco
	{
		public BlockedShippingOption() : base(true)
		{
		}

		private int _Id;
		[DataMember]
		public int Id
		{
			get { return _Id; }
			// The backing field is passed by reference to SetProperty, so the Poco base does the
			// store. Every wrapped property below uses the same pattern, so a new property should
			// follow it rather than writing the field directly.
			set { SetProperty(ref _Id, value); }
		}

		private string _OptionName;
		[DataMember]
		public string OptionName
		{
			get { return _OptionName; }
			set { SetProperty(ref _OptionName, value); }
		}

		private int _Carrier;
		[DataMember]
		public int Carrier
		{
			get { return _Carrier; }
			set { SetProperty(ref _Carrier, value); }
		}
	}



	/// <summary>
	/// In the debugger a Building shows as "FriendlyName = " followed by the current FriendlyName
	/// value.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay(nameof(FriendlyName) + " = {" + nameof(FriendlyName) + "}")]
	public class Building : Zalvira.WCF.Core.Poco
	{
		public Building() : base(true)
		{
			// A bool field defaults to false, so this assignment is what makes a new building
			// start out enabled.
			Enabled = true;
		}


		/// <summary>
		/// Sets only the id and display name. All address and external-id properties stay null
		/// until they are assigned.
		/// </summary>
		public Building(int id, string name) : base(true)
		{
			BuildingID = id;
			FriendlyName = name;
			Enabled = true;
		}


		private int _BuildingID;
		[DataMember]
		public int BuildingID
		{
			get { return _BuildingID; }
			set { SetProperty(ref _BuildingID, value); }
		}

		private string _FriendlyName;
		/// <summary>
		/// The display name for a building that is shown everywhere. Don't confuse with 'AddressName'.
		/// </summary>
		[DataMember]
		public string FriendlyName
		{
			get { return _FriendlyName; }
			set { SetProperty(ref _FriendlyName, value); }
		}

		private string _AddressName;
		/// <summary>
		/// The display name for a building that is shown on shipping labels. Don't confuse with 'FriendlyName'.
		/// </summary>
		[DataMember]
		public string AddressName
		{
			get { return _AddressName; }
			set { SetProperty(ref _AddressName, value); }
		}

		private string _AddressLine1;
		[DataMember]
		public string AddressLine1
		{
			get { return _AddressLine1; }
			set { SetProperty(ref _AddressLine1, value); }
		}

		private string _AddressLine2;
		[DataMember]
		public string AddressLine2
		{
			get { return _AddressLine2; }
			set { SetProperty(ref _AddressLine2, value); }
		}

		private string _AddressCity;
		[DataMember]
		public string AddressCity
		{
			get { return _AddressCity; }
			set { SetProperty(ref _AddressCity, value); }
		}

		private string _AddressState;
		[DataMember]
		public string AddressState
		{
			get { return _AddressState; }
			set { SetProperty(ref _AddressState, value); }
		}

		private string _AddressZipCode;
		[DataMember]
		public string AddressZipCode
		{
			get { return _AddressZipCode; }
			set { SetProperty(ref _AddressZipCode, value); }
		}

		private string _AddressCountry;
		[DataMember]
		public string AddressCountry
		{
			get { return _AddressCountry; }
			set { SetProperty(ref _AddressCountry, value); }
		}

		private string _AddressPhone;
		[DataMember]
		public string AddressPhone
		{
			get { return _AddressPhone; }
			set { SetProperty(ref _AddressPhone, value); }
		}

		private string _AddressEmail;
		[DataMember]
		public string AddressEmail
		{
			get { return _AddressEmail; }
			set { SetProperty(ref _AddressEmail, value); }
		}

		// How your building is identified to the marketplace.
		private string _ExternalID;
		/// <summary>
		/// Beside this value, GoodwillFindsExternalID and ShopifyLocationId hold separate
		/// identifiers, so each property is set independently of the others.
		/// </summary>
		[DataMember]
		public string ExternalID
		{
			get { return _ExternalID; }
			set { SetProperty(ref _ExternalID, value); }
		}

		// How your building is identified to GWF's marketplace.
		private string _GoodwillFindsExternalID;
		[DataMember]
		public string GoodwillFindsExternalID
		{
			get { return _GoodwillFindsExternalID; }
			set { SetProperty(ref _GoodwillFindsExternalID, value); }
		}

		private string _ShopifyLocationId;
		[DataMember]
		public string ShopifyLocationId
        {
            get { return _ShopifyLocationId; }
            set { SetProperty(ref _ShopifyLocationId, value); }
        }


        private bool _Enabled;
		[DataMember]
		public bool Enabled
		{
			get { return _Enabled; }
			set { SetProperty(ref _Enabled, value); }
		}

		/// <summary>
		/// A read-only property that is not a DataMember. It substitutes an empty string when
		/// FriendlyName is null.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return this.FriendlyName ?? "";
			}
		}
	}




	public class BuildingNode : Zalvira.WCF.Core.Poco
	{
		public BuildingNode() : base(true)
		{

		}

		public string DisplayName
		{
			get
			{
				return "Drop Site #1 (Sample Town)";
			}
			set
			{

			}
		}
	}

	/// <summary>
	/// Bundles a trackable barcode with the warehouse location it goes to and a count of attempts
	/// made so far. The class has no Poco base, so writes do not go through SetProperty.
	/// </summary>
	public class CachedShelvingPayload
	{
		/// <summary>
		/// A fixed limit of 3 kept beside ShelvingAttempts. Nothing in this class checks the count
		/// against it.
		/// </summary>
		public const int MaximumAttempts = 3;

		[DataMember]
		public AuctionTrackableBarcode trackableBarcode { get; set; }
		[DataMember]
		public string WarehouseLocation { get; set; }
		[DataMember]
		public int ShelvingAttempts { get; set; }
	}
}
