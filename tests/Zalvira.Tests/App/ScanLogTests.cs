/*
 * Checks that the scan log keeps entries in a local SQLite file and marks them synced only once a
 * loopback HTTP server accepts them. The constructor picks a free port, starts the listener and
 * leaves ServeAsync running in the background. ServeAsync answers token requests, and takes
 * scan-log uploads only while serverTakesEntries is set; otherwise it answers with status 500. The
 * test flips that flag between two sync attempts, and Rows reads the database directly to see each
 * entry's IsSynced flag. Dispose closes the listener, resets the SQLite connection pool and
 * deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;
using Xunit;
using Zalvira.App.Mobile.Logging;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.App
{
    /// <summary>
    /// The scan log against a loopback Web API that refuses uploads until told to take them.
    /// </summary>
    public sealed class ScanLogTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        /// <summary>
        /// A fresh file name for each test instance, so separate runs never see each other's rows.
        /// </summary>
        private readonly string databasePath = Path.Combine(Path.GetTempPath(), $"zalvira-scanlog-{Guid.NewGuid():N}.db");
        /// <summary>
        /// Filled by the server loop, which runs on another task than the test, hence the lock
        /// around AddRange.
        /// </summary>
        private readonly List<ScanLogEntry> received = new List<ScanLogEntry>();
        /// <summary>
        /// While false, uploads get status 500, so a sync must fail and leave every row unsynced.
        /// </summary>
        private bool serverTakesEntries;

        public ScanLogTests()
        {
            // Binding to port 0 lets the OS choose a free port. The probe is stopped at once so
            // HttpListener can take that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            baseUrl = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // Not awaited: the loop lives as long as the instance and ends when Close makes
            // GetContextAsync throw.
            _ = ServeAsync();
        }

        public void Dispose()
        {
            listener.Close();
            // Pooled connections can keep the database file open, which would make the File.Delete
            // below fail.
            SQLiteAsyncConnection.ResetPool();
            File.Delete(databasePath);
        }

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                // Every request that is not refused gets the JSON body true. The token route
                // replaces it with a token that lasts an hour.
                string answer = "true";
                if (ctx.Request.Url.AbsolutePath == "/connect/token")
                    answer = "{\"access_token\":\"T\",\"expires_in\":3600}";
                else if (ctx.Request.Url.AbsolutePath == "/api/auctions/service/addScanLogEntry" && serverTakesEntries)
                    lock (received) received.AddRange(JsonConvert.DeserializeObject<List<ScanLogEntry>>(body));
                else
                    ctx.Response.StatusCode = 500;
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private List<SqliteScanLogEntry> Rows()
        {
            using (var db = new SQLiteConnection(databasePath))
                return db.Table<SqliteScanLogEntry>().OrderBy(e => e.ID).ToList();
        }

        [Fact]
        public async Task Entries_AreKept_AndMarkedSyncedOnlyAfterTheServerTookThem()
        {
            var client = new AuctionServiceClient(() => null, true, new Dictionary<string, string>
            {
                ["WebAPIServiceUrl"] = baseUrl + "api",
                ["WebAPIServiceIdentityServerGetToken"] = baseUrl + "connect/token",
                ["WebAPIServiceIdentityServerClientID"] = "id",
                ["WebAPIServiceIdentityServerClientSecret"] = "secret",
            });
            client.SetCredentials("jdoe", "acme", "pw");
            var scanLog = new ScanLog(client, databasePath);
            await scanLog.InsertLogAsync(new SqliteScanLogEntry { Barcode = "NS41-000001", Context = "Shelving", Username = "jdoe", Message = "Shelved" });
            await scanLog.InsertLogAsync(new SqliteScanLogEntry { Barcode = "NS41-000002", Context = "Packing" });

            // With the server refusing, the sync must throw and neither row may be marked synced.
            await Assert.ThrowsAnyAsync<Exception>(() => scanLog.SyncChangesAsync());
            Assert.All(Rows(), r => Assert.False(r.IsSynced));

            serverTakesEntries = true;
            await scanLog.SyncChangesAsync();
            // A second sync after a successful one must send nothing more. Otherwise received
            // would hold four entries, not two.
            await scanLog.SyncChangesAsync();

            Assert.Equal(new[] { "NS41-000001", "NS41-000002" }, received.Select(e => e.Barcode));
            Assert.Equal("Shelved", received[0].Message);
            // Syncing marks rows; it does not delete them.
            Assert.Equal(2, Rows().Count);
            Assert.All(Rows(), r => Assert.True(r.IsSynced));
        }
    }
}
