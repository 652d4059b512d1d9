/*
 * Drives the mobile app through PhoneSession text commands against the ServerFixture server, then
 * reads the saved results back through the server client. Each phone test first calls
 * OpenListingPage, which signs in, enables the listing page in Settings, signs in again and opens
 * the listing page. ShowPage wraps ShowWhen so that a page counts only once it is loaded and a
 * given line has appeared. The last two tests run a view model and an options helper in-process,
 * with recording fakes or plain settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Attributes;
using Zalvira.WCF.Metadata.Biz;
using Attribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.Tests.Jobs
{
	/// <summary>A new item, its product edited in the product editor and listed.</summary>
	public sealed class ListingTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		/// <summary>
		/// xUnit gives every test in this class the same fixture instance, so they share one
		/// server.
		/// </summary>
		public ListingTests(ServerFixture server) => this.server = server;

		/// <summary>Waits for the named page, idle, with a line matching <paramref name="last"/>.</summary>
		private static List<string> ShowPage(PhoneSession phone, string pageName, string last) =>
			phone.ShowWhen(p => p[0].StartsWith($"== {pageName}") && TrackableDetailsTests.Loaded(p) && p.Any(l => Regex.IsMatch(l, last)));

		/// <summary>Signs in, turns the listing page on in Settings (and sets the workstation building when one is
		/// given), signs in again and opens the listing page.</summary>
		private static List<string> OpenListingPage(PhoneSession phone, string workstationBuilding)
		{
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Row Settings")}");
			page = ShowPage(phone, "SettingsPage", "Logout");
			// The element numbers come from the Settings page as printed once, so these taps
			// assume the layout does not change between them.
			phone.Send($"tap {PhoneSession.Number(page, "Enable Listing Page")}");
			if (workstationBuilding != null)
			{
				phone.Send($"tap {PhoneSession.Number(page, "Workstation Building")}");
				phone.Send($"answer {workstationBuilding}");
			}
			// The Listing row is only waited for after this second sign-in.
			phone.Send($"tap {PhoneSession.Number(page, "Row Login")}");
			phone.SignIn();
			page = phone.ShowWhen(p => p.Any(l => l.EndsWith(" Row Listing")));
			phone.Send($"tap {PhoneSession.Number(page, "Row Listing")}");
			return ShowPage(phone, "ListingPage", @"Button \[New Item\]");
		}

		[Fact]
		public async Task CreatesAnItem_AndSavesItsEditedProduct()
		{
			// A Guid in the name keeps parallel runs from sharing the photo file.
			string photo = Path.Combine(Path.GetTempPath(), $"listing-{Guid.NewGuid():N}.png");
			File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
			// Disposing the session at the end of the test kills the app if it is still running
			// and deletes its home folder.
			using var phone = new PhoneSession(server);
			int N(List<string> page, string text) => PhoneSession.Number(page, text);
			List<string> Show(string pageName, string last) => ShowPage(phone, pageName, last);
			var page = OpenListingPage(phone, "Main Warehouse");
			// An unknown barcode raises an alert, which must be answered before the page takes
			// further input.
			phone.Send("scan NS41-999999");
			phone.Until(@"^\[alert\] Error: An error occurred: Item NS41-999999 was not found\.");
			phone.Send("answer OK");
			phone.Send($"tap {N(page, "Button [New Item]")}");
			page = Show("ListingPage", @"Button \[Create Item\]");
			phone.Send($"type {N(page, "Entry")} Replica Saute Pan");
			phone.Send($"tap {N(page, "Button [Create Item]")}");
			// Until returns the lines up to the toast, so Last is the toast itself; the regex
			// keeps only the NS41- barcode, which is used later to fetch the item from the server.
			var barcode = Regex.Match(phone.Until(@"^\[toast\] Item label: NS41-").Last(), "NS41-\\d+").Value;

			// Submit is disabled while a submit runs, so the editor counts as ready only with Submit enabled.
			page = Show("ProductEditPage", @"Button \[Submit\]$");
			phone.Send($"tap {N(page, "Button [Gallery]")}");
			phone.Until(@"^\[gallery\] open");
			phone.Send($"photo {photo}");
			page = Show("ProductEditPage", "Tap area:$");
			// The first word of a line is its element number; the tap area line is matched by its
			// ending rather than through Number.
			phone.Send($"tap {page.First(l => l.EndsWith("Tap area:")).Split(' ')[0]}");
			phone.Until(@"^\[action sheet\] Ebay");
			// The answers walk the category tree one level at a time, ending at the category that
			// the server check below expects as 20635.
			phone.Send("answer Home & Garden >");
			phone.Send("answer Cookware");
			page = Show("ProductEditPage", "UPC");
			// The +1 targets the element printed right after the UPC label, the entry that takes
			// its value.
			phone.Send($"type {N(page, "UPC") + 1} 0012345678905");
			phone.Send($"pick {N(page, "Picker \"Listing Profile\"")} eBay Fixed Price");
			page = Show("ProductEditPage", "Buy Now Price");
			phone.Send($"type {N(page, "Buy Now Price") + 1} 19.50");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			// The title still contains "replica"; answering No returns to the editor with the
			// fields-incomplete note instead of submitting.
			phone.Until("^\\[alert\\] Blacklist Violation: The title contains the text \"replica\"");
			phone.Send("answer No");
			page = Show("ProductEditPage", @"Button \[Submit\]$");
			Assert.Contains(page, l => l.Contains("Some fields are incomplete"));

			// The title entry is found by its current text, since its label is empty.
			phone.Send($"type {N(page, "Entry \"\": Replica")} Copper Saute Pan");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			page = Show("ProductEditPage", @"Button \[Submit\]$");
			// Each submit shows the next missing required field, so Duration and then GWF
			// Condition are fixed one at a time.
			Assert.Contains(page, l => l.Contains("Picker \"Duration\"") && l.EndsWith("(error: Duration is required)"));
			phone.Send($"pick {N(page, "Picker \"Duration\"")} Good Til Canceled");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			page = Show("ProductEditPage", @"Button \[Submit\]$");
			var gwf = page.Single(l => l.Contains("Picker \"GWF Condition\""));
			Assert.EndsWith("(error: GWF Condition is required)", gwf);
			// The regex takes the text after "options: " up to the first | or ), which is the
			// first option the picker offers.
			phone.Send($"pick {N(page, "Picker \"GWF Condition\"")} {Regex.Match(gwf, @"options: ([^|)]+)").Groups[1].Value.Trim()}");
			phone.Send($"tap {N(page, "Button [Submit]")}");
			Show("ListingPage", "Success! Your listing is live!");

			// If the barcode fails to parse, null is passed and the lookup fails instead of
			// fetching another item.
			var product = (await server.Client().GetItemAsync(AuctionItemBarcode.TryParse(barcode, out var b) ? b : null)).Product;
			Assert.Equal(("Copper Saute Pan", ProductStatus.Listed), (product.Title, product.Status));
			Assert.Contains(product.Categories.Value, c => c.CategoryType == CategoryType.Ebay && c.ZalviraCategoryID == 20635);
			Assert.Contains(product.Attributes.Value, a => a.Value == "0012345678905");
			// Single also checks that the submit created exactly one listing.
			Assert.Equal((19.50m, ListingStatus.Listed), (product.Listings.Value.Single().BuyItNowPrice, product.Listings.Value.Single().ListingStatus));
			// Exit code 0 means the app quit normally after the quit command.
			Assert.Equal(0, phone.Quit());
		}

		/// <summary>Create Item with no origin building (none set for the workstation) shows the error and keeps the typed title.</summary>
		[Fact]
		public void CreatingAnItemWithNoOrigin_KeepsTheTypedTitle()
		{
			using var phone = new PhoneSession(server);
			int N(List<string> page, string text) => PhoneSession.Number(page, text);
			List<string> Show(string pageName, string last) => ShowPage(phone, pageName, last);
			// With no workstation building set, Create Item has no origin building to use.
			var page = OpenListingPage(phone, null);
			phone.Send($"tap {N(page, "Button [New Item]")}");
			page = Show("ListingPage", @"Button \[Create Item\]");
			phone.Send($"type {N(page, "Entry")} Copper Saute Pan");
			phone.Send($"tap {N(page, "Button [Create Item]")}");
			page = Show("ListingPage", @"Button \[Create Item\]");
			// The error sits on the Origin Building picker, and the page stays on Create Item
			// instead of opening the editor.
			Assert.EndsWith("(error: Origin building is required.)", page.Single(l => l.Contains("Picker \"Origin Building\"")));
			Assert.Contains(page, l => l.EndsWith("Entry \"\": Copper Saute Pan"));
			Assert.Equal(0, phone.Quit());
		}

		/// <summary>The editor reloads a category's attributes while an older load is still running (category, then
		/// listing profile): the older one drops its list or fails, the newest one's fields stand, each once.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public Task OverlappingAttributeLoads_EndWithTheNewestFields_EachOnce(bool olderFails) => Task.Run(async () =>
		{
			// Run off the test's context, so each answer given below resumes the load that waits for it there and then.
			var olderSettings = new TaskCompletionSource<List<CategorySetting>>();
			var newerAttributes = new TaskCompletionSource<IReadOnlyList<Attribute>>();
			// Each queue hands out its entries in call order: the first settings call waits on
			// olderSettings while the second gets an empty list at once, and the first attributes
			// call gets an empty array at once while the second waits on newerAttributes.
			var settings = new Queue<Task<List<CategorySetting>>>(new[] { olderSettings.Task, Task.FromResult(new List<CategorySetting>()) });
			var attributes = new Queue<Task<IReadOnlyList<Attribute>>>(new[] { Task.FromResult<IReadOnlyList<Attribute>>(new Attribute[0]), newerAttributes.Task });
			// The fake answers by method name: account settings get an empty settings object,
			// category settings come from the queue, and any other call gets null.
			var auction = TestPhone.Fake<IAuctionServiceClient>(out _, n => n == "GetAccountSettingsAsync" ? new AuctionAccountSettings() : n == "GetCategorySettingsAsync" ? settings.Dequeue() : null);
			var vm = new CategoryAttributesViewModel(auction, TestPhone.Fake<IMetadataServiceClient>(out _, _ => attributes.Dequeue()),
				TestPhone.Fake<IAttributeCache>(out _), TestPhone.Fake<IPresentation>(out _));
			var category = new Category { CategoryID = 20635, CategoryType = CategoryType.Ebay };

			var older = vm.LoadAttributesForCategoryAsync(category);  // waits for its category settings
			var newer = vm.LoadAttributesForCategoryAsync(category);  // waits for its attributes
			// The older load is completed or failed only after the newer one has started, so both
			// overlap.
			if (olderFails) olderSettings.SetException(new TimeoutException()); else olderSettings.SetResult(new List<CategorySetting>());
			newerAttributes.SetResult(new Attribute[0]);

			await newer;
			// A failed older load rethrows its own TimeoutException; otherwise the test also waits
			// for the view model's LoadTask before checking the fields.
			await (olderFails ? Assert.ThrowsAsync<TimeoutException>(() => older) : Task.WhenAll(older, vm.LoadTask));
			// The exact list, with no repeats, shows that the older load added no fields of its
			// own.
			Assert.Equal(new[] { "UPC", "EAN", "ISBN" }, vm.AttributeViewModels.Select(a => a.Name));
		});

		/// <summary>Category selection lists each marketplace once (aliases are one type), never the account's own trees.</summary>
		[Theory]
		[InlineData(true, true, new[] { CategoryType.Ebay, CategoryType.SortGeek, CategoryType.Auction })]
		[InlineData(false, false, new[] { CategoryType.Auction })]
		public void EnabledCategoryTypes_AreMarketplacesOnce(bool ebayStore, bool sgw, CategoryType[] expected) =>
			Assert.Equal(expected, global::Zalvira.UI.Auction.Models.OptionsProvider.GetEnabledCategoryTypes(new AuctionAccountSettings { Category_EnableEbayStore = ebayStore }, sgw, false, false));
	}
}
