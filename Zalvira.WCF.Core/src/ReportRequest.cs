/*
 * Data contract for a named report job. Each instance gets a new RequestGuid, carries the payload,
 * completion state, status text and callback count, and exposes the payload as a DataTable and the
 * error text as an Exception.
 */
namespace Zalvira.WCF.Core
{
	using System;
	using System.Data;
	using System.Runtime.Serialization;

	[DataContract]
	public class ReportRequest
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public Guid RequestGuid { get; set; }

		[DataMember]
		public object Data { get; set; }

		public DataTable DataTable => Data as DataTable;

		[DataMember]
		public bool Complete { get; set; }

		[DataMember]
		public string Status { get; set; }

		[DataMember]
		public int CallbackCount { get; set; }

		[DataMember]
		public string ErrorMessage { get; set; }

		/// <summary>
		/// A new Exception with no stack trace is built on every read.
		/// </summary>
		public Exception Exception => string.IsNullOrEmpty(ErrorMessage) == false ? new Exception(this.ErrorMessage) : null;

		public ReportRequest()
		{
			RequestGuid = Guid.NewGuid();
		}

		public ReportRequest(string name)
			: this()
		{
			Name = name;
		}
	}
}
