/*
 * Records one scan as a Core.Poco: its id, the scanned code, the software and source types, the
 * user and the scan time. Each [DataMember] property writes its private field through SetProperty
 * under its nameof name.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class ShippingScanLog: Core.Poco
	{
		/// <summary>
		/// Reads 0 until assigned, because a long field starts at zero.
		/// </summary>
		private long _ScanLogId;
		[DataMember]
		public long ScanLogId
		{
			get { return _ScanLogId; }
			set { SetProperty(ref _ScanLogId, value, nameof(ScanLogId)); }
		}

		private string _Code;
		[DataMember]
		public string Code
		{
			get { return _Code; }
			set { SetProperty(ref _Code, value, nameof(Code)); }
		}

		private SoftwareType _Software;
		[DataMember]
		public SoftwareType Software
		{
			get { return _Software; }
			set { SetProperty(ref _Software, value, nameof(Software)); }
		}

		private ScanType _Source;
		[DataMember]
		public ScanType Source
		{
			get { return _Source; }
			set { SetProperty(ref _Source, value, nameof(Source)); }
		}

		private String _User;
		[DataMember]
		public String User
		{
			get { return _User; }
			set { SetProperty(ref _User, value, nameof(User)); }
		}

		/// <summary>
		/// Holds DateTime.MinValue until set, and the class does not fix whether the time is local
		/// or UTC.
		/// </summary>
		private DateTime _ScanDate;
		[DataMember]
		public DateTime ScanDate
		{
			get { return _ScanDate; }
			set { SetProperty(ref _ScanDate, value, nameof(ScanDate)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShippingScanLog"/> class.
		/// </summary>
		public ShippingScanLog()
			: base(true)
		{
		}
	}
}
