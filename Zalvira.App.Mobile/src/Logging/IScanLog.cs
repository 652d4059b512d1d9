using System.Threading.Tasks;

namespace Zalvira.App.Mobile.Logging
{
	/// <summary>
	/// A local log of the scans made on this device, sent to the server in the background.
	/// </summary>
	public interface IScanLog
	{
		Task InsertLogAsync(SqliteScanLogEntry entry);

		/// <summary>
		/// Sends the entries not yet sent and marks them as sent once the server has taken them.
		/// </summary>
		Task SyncChangesAsync();
	}
}
