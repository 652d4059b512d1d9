/*
 * Checks the Trackable Details page on the phone session against the item and container data the
 * server holds. It also checks the client lookups the page relies on: order items by barcode, the
 * activity log, and a free-form barcode search. Scan strips element numbers from the loaded page
 * and joins its lines with bars, so an expected run of labels and values can be matched as one
 * substring.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Trackable details (Tracking, Trackable Details).</summary>
	public sealed class TrackableDetailsTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public TrackableDetailsTests(ServerFixture server) => this.server = server;

		/// <summary>The page shows no busy indicator (the screen goes idle while the app still waits on the server).</summary>
		public static bool Loaded(List<string> page) => !page.Any(l => l.EndsWith("(busy)"));

		/// <summary>The page's texts once a scan has been looked up, without the element numbers.</summary>
		private static string Scan(PhoneSession phone, string barcode)
		{
			phone.Send($"scan {barcode}");
			// ShowWhen waits for a page with no busy line, and the regex drops the leading space
			// and element number, so a line such as "  12 Location" becomes "Location".
			return string.Join("|", phone.ShowWhen(Loaded).Select(l => Regex.Replace(l, @"^\s*\d+ ", "")));
		}

		[Fact]
		public void TrackableDetails_ShowsTheItemOrContainerTheServerStores_AndRejectsAnUnknownBarcode()
		{
			using var phone = new PhoneSession(server);
			phone.Send($"tap {PhoneSession.Number(phone.SignIn(), "Button [Tracking]")}");
			phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Trackable Details\]"), "Button [Trackable Details]")}");
			phone.Until("^== TrackableDetailsPage");
			phone.Until("^-- menu --");

			// Bars on both ends make each label and value match whole, and the image URL starts
			// with this fixture's address; Listed By is followed directly by Shelved By, with no
			// lister line between them.
			Assert.Contains("|Levi's 501 Men's Jeans Blue 32x30|Image [" + server.Url + "/images/acme/p1-cover.png]|Product Status|Sold|Order Status|Paid|Location|A01 - 01|Origin|Main Warehouse"
				+ "|Listed By|Shelved By|msmith|Photographed By|jdoe|Unit Weight|1.0|", Scan(phone, "NS41-001001"));
			// The stored path A01, tab, 02 is shown as A01 - 02.
			Assert.Contains("|Product Status|Sold|Order Status|Paid|Location|A01 - 02|", Scan(phone, "NS41-001002"));
			Assert.Contains("|Container Details|Status|Created|Category|Tote|Location|A02 - 01|Origin|Main Warehouse|Shelved By|msmith|", Scan(phone, "NS40-002001"));
			// An external barcode resolves to its item, which the last test shows is item 1004.
			Assert.Contains("|Vintage Polaroid OneStep Instant Camera|Product Status|Incomplete|Location|A02 - 01|", Scan(phone, "0074101000123"));

			phone.Send("scan NOPE123");
			// An unknown barcode plays the InvalidBarcode sound before the alert.
			phone.Until(@"^\[sound\] InvalidBarcode");
			phone.Until(@"^\[alert\] : NOPE123 is not a valid item barcode\.");
		}

		[Theory]
		[InlineData(1001, 5001, OrderItemStatus.Paid, "msmith", "jdoe")]
		[InlineData(1003, null, null, null, null)]
		public async Task Lookups_GiveTheItemsOrders_AndWhoSortedAndPhotographedIt(int itemId, int? orderId, OrderItemStatus? status, string sortedBy, string photographedBy)
		{
			var client = server.Client();
			var item = await client.GetItemAsync(new AuctionItemBarcode(itemId));

			// Order items are filtered by the item's barcode text across all filter modes, from
			// offset 0 with no upper limit.
			var orderItems = await client.GetOrderItemsAsync(OrderItemFilterMode.All, new InventoryQuery { SearchQuery = item.Barcode.Value }, 0, int.MaxValue, false);
			var log = await client.GetActivityLogAsync(item);

			// The highest OrderID is compared, and it is null when the item has no order items, as
			// for 1003.
			Assert.Equal(orderId, orderItems.OrderBy(oi => oi.OrderID).LastOrDefault()?.OrderID);
			Assert.Equal(status, orderItems.LastOrDefault()?.Status);
			// Find returns the log entry for that action or null, so both names are null for an
			// item never sorted or photographed.
			Assert.Equal(sortedBy, log.Find(UserActivityItem.Actions.ToteSorted)?.Username);
			Assert.Equal(photographedBy, log.Find(UserActivityItem.Actions.Photographed)?.Username);
		}

		[Theory]
		[InlineData("0074101000123", 1004)]
		[InlineData("NOPE123", null)]
		public async Task FreeFormLookup_FindsAnExternalBarcode_AndGivesNullForAnUnknownOne(string barcode, int? itemId)
		{
			// The string lookup gives null for an unknown barcode instead of throwing.
			Assert.Equal(itemId, (await server.Client().GetItemAsync(barcode))?.ItemID);
		}
	}
}
