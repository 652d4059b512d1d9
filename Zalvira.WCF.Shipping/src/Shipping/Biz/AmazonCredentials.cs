/*
 * Carries one account's tokens, keys and marketplace type id as a Core.Poco whose properties are
 * all marked [DataMember] for data-contract serialization. Each property has a private backing
 * field, and the first five route their writes through the base class's SetProperty along with the
 * property's name.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class AmazonCredentials: Core.Poco
	{
		private string _UserToken;
		[DataMember]
		public string UserToken
		{
			get { return _UserToken; }
			// nameof keeps the name string passed to SetProperty in step with the property if it
			// is ever renamed.
			set { SetProperty(ref _UserToken, value, nameof(UserToken)); }
		}

		private string _MarketplaceToken;
		[DataMember]
		public string MarketplaceToken
		{
			get { return _MarketplaceToken; }
			set { SetProperty(ref _MarketplaceToken, value, nameof(MarketplaceToken)); }
		}

		private string _MwsAuthToken;
		[DataMember]
		public string MwsAuthToken
		{
			get { return _MwsAuthToken; }
			set { SetProperty(ref _MwsAuthToken, value, nameof(MwsAuthToken)); }
		}

		/// <summary>
		/// Reads 0 until assigned, because a long field starts at zero, while every string field in
		/// this class starts as null.
		/// </summary>
		private long _MarketplaceTypeId;
		[DataMember]
		public long MarketplaceTypeId
		{
			get { return _MarketplaceTypeId; }
			set { SetProperty(ref _MarketplaceTypeId, value, nameof(MarketplaceTypeId)); }
		}

		private string _OAuthToken;
		[DataMember]
		public string OAuthToken
		{
			get { return _OAuthToken; }
			set { SetProperty(ref _OAuthToken, value, nameof(OAuthToken)); }
		}

		private string _AccessKey;
		[DataMember]
		public string AccessKey
		{
			get { return _AccessKey; }
			set { _AccessKey = value; }
		}

		private string _SecretKey;
		[DataMember]
		public string SecretKey
		{
			get { return _SecretKey; }
			set { _SecretKey = value; }
		}

		private string _ClientId;
		[DataMember]
		public string ClientId
		{
			get { return _ClientId; }
			set { _ClientId = value; }
		}

		private string _ClientSecret;
		[DataMember]
		public string ClientSecret
		{
			get { return _ClientSecret; }
			set { _ClientSecret = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AmazonCredentials"/> class.
		/// </summary>
		public AmazonCredentials()
			: base(true)
		{
		}
	}
}
