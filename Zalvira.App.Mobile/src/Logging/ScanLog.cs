using System;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.Logging
{
	/// <summary>
	/// Keeps the scan log in a SQLite file; rows stay after they are sent, flagged as synced.
	/// </summary>
	public class ScanLog : IScanLog
	{
		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly SQLiteAsyncConnection connection;
		private readonly Lazy<Task> createTable;

		public ScanLog(IAuctionServiceClient auctionServiceClient, string databasePath)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			if (string.IsNullOrEmpty(databasePath)) throw new ArgumentNullException(nameof(databasePath));

			this.connection = new SQLiteAsyncConnection(databasePath);
			this.createTable = new Lazy<Task>(() => connection.CreateTableAsync<SqliteScanLogEntry>());
		}

		public async Task InsertLogAsync(SqliteScanLogEntry entry)
		{
			if (entry == null) throw new ArgumentNullException(nameof(entry));

			await createTable.Value;
			await connection.InsertAsync(entry);
		}

		public async Task SyncChangesAsync()
		{
			await createTable.Value;
			var unsynced = await connection.Table<SqliteScanLogEntry>().Where(e => !e.IsSynced).OrderBy(e => e.ID).ToListAsync();
			if (unsynced.Count == 0)
			{
				return;
			}

			// A failed upload throws here, so the rows stay unsynced and go again on the next pass.
			await auctionServiceClient.AddScanLogEntries(unsynced.Select(e => new ScanLogEntry
			{
				Barcode = e.Barcode,
				Context = e.Context,
				Username = e.Username,
				Message = e.Message,
				ScanDate = e.ScanDate
			}).ToList());

			foreach (var entry in unsynced)
			{
				entry.IsSynced = true;
			}
			await connection.UpdateAllAsync(unsynced);
		}
	}
}
