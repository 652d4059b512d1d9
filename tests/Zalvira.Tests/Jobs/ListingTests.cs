using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>J16: a new item, its product edited in the product editor and listed.</summary>
	public sealed class ListingTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ListingTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task CreatesAnItem_AndSavesItsEditedProduct()
		{
			string photo = Path.Combine(Path.GetTempPath(), $"j16-{Guid.NewGuid():N}.png");
			File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
			using var phone = new PhoneSession(server);
			int N(List<string> page, string text) => PhoneSession.Number(page, text);
			List<string> Show(string pageName, string last) => phone.ShowWhen(p => p[0].StartsWith($"== {pageName}") && !p.Any(l => l.EndsWith("(busy)")) && p.Any(l => Regex.IsMatch(l, last)));
			var page = phone.SignIn();
			phone.Send($"tap {N(page, "Row Settings")}");
			page = Show("SettingsPage", "Logout");
			phone.Send($"tap {N(page, "Enable Listing Page")}");
			phone.Send($"tap {N(page, "Workstation Building")}");
			phone.Send("answer Main Warehouse");
			phone.Send($"tap {N(page, "Row Login")}");
			page = phone.SignIn();
			phone.Send($"tap {N(page, "Row Listing")}");
			page = Show("ListingPage", @"Button \[New Item\]");
			phone.Send($"tap {N(page, "Button [New Item]")}");
			page = Show("ListingPage", @"Button \[Create Item\]");
			phone.Send($"type {N(page, "Entry")} Replica Saute Pan");
			phone.Send($"tap {N(page, "Button [Create Item]")}");
			var barcode = Regex.Match(phone.Until(@"^\[toast\] Item label: NS41-").Last(), "NS41-\\d+").Value;

			page = Show("ProductEditPage", @"Button \[Submit\]");
			phone.Send($"tap {N(page, "Button [Gallery]")}");
			phone.Until(@"^\[gallery\] open");
			phone.Send($"photo {photo}");
			page = Show("ProductEditPage", @"Button \[Submit\]");
			phone.Send($"tap {page.First(l => l.EndsWith("Tap area:")).Split(' ')[0]}");
			phone.Until(@"^\[action sheet\] Ebay");
			phone.Send("answer Home & Garden >");
			phone.Send("answer Cookware");
			page = Show("ProductEditPage", @"Button \[Submit\]");
			phone.Send($"type {N(page, "UPC") + 1} 0012345678905");
			phone.Send($"pick {N(page, "Picker \"Listing Profile\"")} eBay Fixed Price");
			page = Show("ProductEditPage", @"Button \[Submit\]");
			phone.Send($"type {N(page, "Buy Now Price") + 1} 19.50");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			phone.Until("^\\[alert\\] Blacklist Violation: The title contains the text \"replica\"");
			phone.Send("answer No");
			page = Show("ProductEditPage", @"Button \[Submit\]");
			Assert.Contains(page, l => l.Contains("Some fields are incomplete"));

			phone.Send($"type {N(page, "Entry \"\": Replica")} Copper Saute Pan");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			page = Show("ProductEditPage", @"Button \[Submit\]");
			Assert.Contains(page, l => l.Contains("Picker \"Duration\"") && l.EndsWith("(error: Duration is required)"));
			phone.Send($"pick {N(page, "Picker \"Duration\"")} Good Til Canceled");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			page = Show("ProductEditPage", @"Button \[Submit\]");
			var gwf = page.Single(l => l.Contains("Picker \"GWF Condition\""));
			Assert.EndsWith("(error: GWF Condition is required)", gwf);
			phone.Send($"pick {N(page, "Picker \"GWF Condition\"")} {Regex.Match(gwf, @"options: ([^|)]+)").Groups[1].Value.Trim()}");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			Show("ListingPage", "Success! Your listing is live!");

			var product = (await server.Client().GetItemAsync(AuctionItemBarcode.TryParse(barcode, out var b) ? b : null)).Product;
			Assert.Equal(("Copper Saute Pan", ProductStatus.Listed), (product.Title, product.Status));
			Assert.Contains(product.Categories.Value, c => c.CategoryType == CategoryType.Ebay && c.ZalviraCategoryID == 20635);
			Assert.Contains(product.Attributes.Value, a => a.Value == "0012345678905");
			Assert.Equal((19.50m, ListingStatus.Listed), (product.Listings.Value.Single().BuyItNowPrice, product.Listings.Value.Single().ListingStatus));
			Assert.Equal(0, phone.Quit());
		}

		/// <summary>Category selection lists each marketplace once (aliases are one type), never the account's own trees.</summary>
		[Theory]
		[InlineData(true, true, new[] { CategoryType.Ebay, CategoryType.SortGeek, CategoryType.Auction })]
		[InlineData(false, false, new[] { CategoryType.Auction })]
		public void EnabledCategoryTypes_AreMarketplacesOnce(bool ebayStore, bool sgw, CategoryType[] expected) =>
			Assert.Equal(expected, global::Zalvira.UI.Auction.Models.OptionsProvider.GetEnabledCategoryTypes(new AuctionAccountSettings { Category_EnableEbayStore = ebayStore }, sgw, false, false));
	}
}
