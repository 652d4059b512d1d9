/*
 * Holds an account number, user name and password as a Core.Poco, with each [DataMember] property
 * writing its private field through SetProperty.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class UpsCredentials: Core.Poco
	{
		private string _Account;
		[DataMember]
		public string Account
		{
			get { return _Account; }
			set { SetProperty(ref _Account, value, nameof(Account)); }
		}

		private string _UserName;
		[DataMember]
		public string UserName
		{
			get { return _UserName; }
			set { SetProperty(ref _UserName, value, nameof(UserName)); }
		}

		/// <summary>
		/// A plain string like the other two, null until a caller assigns it.
		/// </summary>
		private string _Password;
		[DataMember]
		public string Password
		{
			get { return _Password; }
			set { SetProperty(ref _Password, value, nameof(Password)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UpsCredentials"/> class.
		/// </summary>
		public UpsCredentials()
			: base(true)
		{
		}
	}
}
