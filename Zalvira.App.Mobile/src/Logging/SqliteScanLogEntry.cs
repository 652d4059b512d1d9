using System;
using SQLite;

namespace Zalvira.App.Mobile.Logging
{
	/// <summary>
	/// One row of the local scan log.
	/// </summary>
	public class SqliteScanLogEntry
	{
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		public string Barcode { get; set; }

		/// <summary>
		/// The screen the scan was made on, e.g. "Shelving".
		/// </summary>
		public string Context { get; set; }

		public string Username { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// UTC time of the scan; entries are made when the scan starts.
		/// </summary>
		public DateTime ScanDate { get; set; } = DateTime.UtcNow;

		[Indexed]
		public bool IsSynced { get; set; }
	}
}
