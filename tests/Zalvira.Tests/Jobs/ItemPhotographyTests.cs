/*
 * Covers taking and uploading an item's photos with Zalvira Photos. The phone run rejects an
 * unknown item and an invalid barcode, replaces one of an item's three photos with a gallery
 * picture, and submits. It then polls the photography list until the upload shows Done, after
 * which the server's last image must be the picture re-encoded as JPEG at its own size. A theory
 * checks the prompt for an item still in a container, and the last test drives PhotosUploadJob
 * directly through a failed upload and a manual retry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using SkiaSharp;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Photograph an item (Zalvira Photos) and upload its photos.</summary>
	public sealed class ItemPhotographyTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ItemPhotographyTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task ReplacesAPhotoFromTheGallery_AndTheProductHoldsTheUploadedImage()
		{
			using var phone = new PhoneSession(server);
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Photography]")}");
			phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Zalvira Photos\]"), "Button [Zalvira Photos]")}");
			phone.Until("^== PhotographyPage");
			// NS41-999999 has the item format but no item on the server, so pulling fails; NOPE123
			// fails the barcode check itself.
			phone.Send("scan NS41-999999");
			phone.Until(@"^\[alert\] : An error has occurred while pulling the item");
			phone.Send("answer OK");
			phone.Send("scan NOPE123");
			phone.Until(@"^\[alert\] : ""NOPE123"" is not a valid item barcode\.");
			phone.Send("answer OK");

			// The photo page shows its buttons disabled until its photos have loaded.
			List<string> LoadedPhotoPage() => phone.ShowWhen(p => p[0].StartsWith("== StandalonePhotoPage") && p.Any(l => l.EndsWith(" Button [Submit]")));
			// Item 1008 starts with three photos.
			phone.Send("scan NS41-001008");
			page = LoadedPhotoPage();
			Assert.Equal(3, page.Count(l => l.Contains("(hold: long press)")));
			// A long press on a photo opens its action sheet. Delete removes that photo, and the
			// gallery picture takes its place.
			phone.Send($"hold {PhoneSession.Number(page, "(hold: long press)")}");
			phone.Until(@"^\[action sheet\] Image:");
			phone.Send("answer Delete");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Gallery]")}");
			phone.Until(@"^\[gallery\] open");
			// TestPhone.Picture makes a 64 x 48 red picture for the gallery to return.
			phone.Send($"photo {TestPhone.Picture(SKColors.Red, 64, 48)}");
			phone.Send("wait 5");  // back from the gallery, the page looks for system camera photos for 4 s
			page = LoadedPhotoPage();
			// Still three photos: the deleted one has been replaced by the gallery picture.
			Assert.Equal(3, page.Count(l => l.Contains("(hold: long press)")));
			phone.Send($"tap {PhoneSession.Number(page, "Button [Submit]")}");
			// Polls up to 20 times, half a second apart. Each time it reads the list between the
			// page header and the menu marker, until the item's row shows Done.
			for (int i = 0; i < 20 && !page.Any(l => l.Contains("Ralph Lauren Men's Polo Shirt Navy L | Done")); i++)
			{
				phone.Send("wait 0.5");
				phone.Send("show");
				phone.Until("^== PhotographyPage");
				page = phone.Until("^-- menu --");
			}
			Assert.Contains(page, l => l.Contains("Ralph Lauren Men's Polo Shirt Navy L | Done"));
			Assert.Equal(0, phone.Quit());

			var images = (await server.Client().GetItemAsync(new AuctionItemBarcode(1008))).Product.Images.Value;
			Assert.Equal(3, images.Count);
			using var http = new HttpClient();
			// The new picture is expected as the last image.
			var bytes = await http.GetByteArrayAsync(images.Last().ImageUrl);
			using var uploaded = SKBitmap.Decode(bytes);
			// The 64 x 48 red picture, re-encoded as JPEG (within the account's 3,000,000 pixels).
			Assert.Equal((0xFF, 0xD8, 64, 48), (bytes[0], bytes[1], uploaded.Width, uploaded.Height));
			// The centre pixel must still be strongly red, allowing for JPEG loss.
			Assert.True(uploaded.GetPixel(uploaded.Width / 2, uploaded.Height / 2) is { Red: > 200, Green: < 50 });
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task AnItemStillInAContainer_IsPhotographedOnlyWhenTheUserContinues(bool continues)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			((PresentationRecorder)screen).Answer = name => name == "ShowAlertYesNoAsync" ? continues : null;
			var vm = new PhotographyViewModel(server.Client(), DispatchProxy.Create<IDirectLinkServiceClient, PresentationRecorder>(), screen,
				DispatchProxy.Create<ISettings, PresentationRecorder>(), new Zalvira.App.Mobile.Host.WedgeBarcodeReader(), () => Task.FromResult(new List<Stream>()));

			// The first recorded call must be the yes/no prompt. Only a Yes opens the modal photo
			// page and creates the standalone view model.
			await vm.ScanItemAsync(this, new AuctionItemBarcode(1006));  // in container NS40-002002

			var calls = ((PresentationRecorder)screen).Calls.Select(c => c.Name).ToList();
			Assert.Equal("ShowAlertYesNoAsync", calls[0]);
			Assert.Equal(continues, calls.Contains("NavigateToModalAsync"));
			Assert.Equal(continues, vm.standalonePhotoViewModel != null);
		}

		[Fact]
		public async Task AnUploadThatKeepsFailing_IsMarkedFailed_AndATapRetriesIt_WithEachPhotoOnce()
		{
			// The client with a wrong password makes the upload fail.
			var client = server.Client(password: "wrong");
			var product = (await server.Client().GetItemAsync(new AuctionItemBarcode(1007))).Product;
			using var bitmap = new SKBitmap(8, 8);
			// The item's photo kept as it is, then a new one, as the photo page hands them over (its list cleared).
			var photos = new[] { new PhotosUploadJobPhoto(false, null, product.Images.Value.Single()),
				new PhotosUploadJobPhoto(true, bitmap.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray(), new ProductImage()) };
			// The product's image list is cleared, as the photo page hands it over.
			product.Images.Value.Clear();

			var job = PhotosUploadJob.StartNew(client, new AuctionItemBarcode(1007), product, photos);
			// The job's task faults and its status reads Failed.
			await Assert.ThrowsAnyAsync<Exception>(() => job.Task);
			Assert.Equal(PhotosUploadJob.StatusText_Failed, job.StatusText);

			// With working credentials the manual retry completes. The product then has its
			// original cover first plus the new image, two in all, so neither photo was added
			// twice.
			client.SetCredentials("jdoe", "acme", "Passw0rd!");
			await job.RetryManuallyAsync();
			Assert.Equal(PhotosUploadJob.StatusText_Done, job.StatusText);
			var images = (await server.Client().GetItemAsync(new AuctionItemBarcode(1007))).Product.Images.Value;
			Assert.Equal(("p6-cover.png", 2), (images[0].FileName, images.Count));
		}
	}
}
