/*
 * Records an end-of-day entry as a Core.Poco: an id, a carrier, a request date and id, and report
 * bytes. Each value sits in a private field behind a [DataMember] property that writes through
 * SetProperty under its nameof name.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class EndOfDay : Core.Poco
	{
		#region Properties

		private Int32 _Id;
		[DataMember]
		public Int32 Id
		{
			get { return _Id; }
			set { SetProperty(ref _Id, value, nameof(Id)); }
		}

		private CarrierType _Carrier;
		[DataMember]
		public CarrierType Carrier
		{
			get { return _Carrier; }
			set { SetProperty(ref _Carrier, value, nameof(Carrier)); }
		}

		/// <summary>
		/// Holds DateTime.MinValue until set, since that is the default of the DateTime struct.
		/// </summary>
		private DateTime _RequestDate;
		[DataMember]
		public DateTime RequestDate
		{
			get { return _RequestDate; }
			set { SetProperty(ref _RequestDate, value, nameof(RequestDate)); }
		}

		private String _RequestId;
		[DataMember]
		public String RequestId
		{
			get { return _RequestId; }
			set { SetProperty(ref _RequestId, value, nameof(RequestId)); }
		}

		/// <summary>
		/// Holds an array reference, which is null until a caller assigns one.
		/// </summary>
		private Byte[] _Report;
		[DataMember]
		public Byte[] Report
		{
			get { return _Report; }
			set { SetProperty(ref _Report, value, nameof(Report)); }
		}

		#endregion Properties

		/// <summary>
		/// Initializes a new instance of the <see cref="EndOfDay"/> class.
		/// </summary>
		public EndOfDay()
			: base(true)
		{
		}
	}
}
