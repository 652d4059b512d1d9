/*
 * Holds an account's profile, endorsement choice, media-mail flag and cost center as a Core.Poco,
 * with each [DataMember] property writing through SetProperty.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class MailInnovationsCredentials: Core.Poco
	{
		private string _Profile;
		[DataMember]
		public string Profile
		{
			get { return _Profile; }
			set { SetProperty(ref _Profile, value, nameof(Profile)); }
		}

		/// <summary>
		/// Holds the default value of EndorsmentType until a caller assigns one.
		/// </summary>
		private EndorsmentType _Endorsement;
		[DataMember]
		public EndorsmentType Endorsement
		{
			get { return _Endorsement; }
			set { SetProperty(ref _Endorsement, value, nameof(Endorsement)); }
		}

		/// <summary>
		/// Stays false until set, because a bool field starts false.
		/// </summary>
		private bool _MediaMail;
		[DataMember]
		public bool MediaMail
		{
			get { return _MediaMail; }
			set { SetProperty(ref _MediaMail, value, nameof(MediaMail)); }
		}

		/// <summary>
		/// Null until assigned, like Profile.
		/// </summary>
		private string _CostCenter;
		[DataMember]
		public string CostCenter
		{
			get { return _CostCenter; }
			set { SetProperty(ref _CostCenter, value, nameof(CostCenter)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MailInnovationsCredentials"/> class.
		/// </summary>
		public MailInnovationsCredentials()
			: base(true)
		{
		}
	}
}
