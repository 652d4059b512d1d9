/*
 * Tests SellHound photography and submission. One test drives the app to photograph item
 * NS41-001001, fill the required fields and submit. It then polls the server until the tag photo
 * is stored and checks the post kept by the server's Store. Screen builds a
 * SellHoundStandalonePhotoViewModel over recording proxies, so other tests can check submit
 * refusals and camera cover handling in-process. The last two start SellHoundSubmissionJob
 * directly to check a refused submission, its retry and the no-cover case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>SellHound product photography and submission.</summary>
	public sealed class SellHoundPhotographyTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		/// <summary>
		/// xUnit gives every test in this class the same fixture instance, so they share one server
		/// and its stored items.
		/// </summary>
		public SellHoundPhotographyTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task PhotographsAnItemAndSubmitsItThroughTheRelay()
		{
			using var phone = new PhoneSession(server);
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Photography]")}");
			// Until returns the lines up to the Product Photos button, and Number then reads that
			// button's element number from them.
			phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Product Photos\]"), "Button [Product Photos]")}");
			phone.Until("Scan Serial Barcode");
			phone.Send("scan NS41-001001");
			phone.Until(@"^\[camera\] open");
			// Sends the photo, closes the camera with back, waits five seconds and prints the
			// page, returning it up to its Submit button so that element numbers can be read from
			// it.
			List<string> Photo(string file)
			{
				phone.Send($"photo {file}");
				phone.Send("back");
				phone.Send("wait 5");
				phone.Send("show");
				phone.Until("^== SellHoundStandalonePhotoPage");
				return phone.Until(@"^\d+ Button \[Submit\]");
			}
			page = Photo(TestPhone.Picture(SKColors.Red, 32, 24));
			// With only the first photo taken, the page asks for a tag photo before the Add Tag
			// step.
			Assert.Contains(page, l => l.Contains("A tag photo is required."));
			phone.Send($"tap {PhoneSession.Number(page, "Button [Add Tag]")}");
			phone.Until(@"^\[camera\] open");
			page = Photo(TestPhone.Picture(SKColors.Blue, 32, 24));

			phone.Send($"tap {PhoneSession.Number(page, "Button [Submit]")}");
			phone.Until(@"^\[alert\] : Please ensure all required fields for SellHound submission have been provided!");
			phone.Send("answer OK");
			// These numbers come from the page printed before the alert, which assumes the layout
			// has not shifted since then.
			foreach (var (field, value) in new[] { ("Weight", "2.5"), ("Length", "12"), ("Width", "8"), ("Height", "4") })
				phone.Send($"type {PhoneSession.Number(page, $"Entry \"{field}\"")} {value}");
			// The dimensions left the box list 840 | 2016 since the page was printed.
			phone.Send($"pick {PhoneSession.Number(page, "cubic inches)")} 840 cubic inches");
			// The gender picker has an empty label, so it is found by the start of its option
			// list.
			phone.Send($"pick {PhoneSession.Number(page, "Picker \"\":  (options: male")} female");
			phone.Send($"type {PhoneSession.Number(page, "Editor")} Faded knees");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Submit]")}");
			phone.Until("^== SellHoundScanPage");

			var client = server.Client();
			Product product = null;
			// Polls up to 60 times, with the one-second delay in the loop's step clause so the
			// first try is immediate; != true also covers a product that is still null.
			for (int i = 0; i < 60 && product?.Images.Value.Any(p => p.PhotoType == PhotoType.SH_Tag) != true; i++, await Task.Delay(1000))
				product = (await client.GetItemAsync(new AuctionItemBarcode(1001))).Product;
			var post = server.App.Services.GetRequiredService<Zalvira.Server.Store>().Post(product.SellHoundID);
			// The post's sku is the scanned barcode text, and its gender and description are the
			// values picked and typed above.
			Assert.Equal((3, "female", "Faded knees", "2", "NS41-001001"), (post.Photos, post.Datum.gender, post.Datum.conditions.descriptions, post.Datum.conditions.type, post.Datum.sku));
			Assert.Equal((SellHoundStatus.InReview, 2.5m, 12m, 8m, 4m, 2), (product.SellHoundStatus, product.UnitWeight, product.UnitLength, product.UnitWidth, product.UnitHeight, product.ShippingBoxID ?? 0));
			// Stored photo types follow the order cover, back, tag.
			Assert.Equal(new[] { PhotoType.SH_Cover, PhotoType.SH_Back, PhotoType.SH_Tag }, product.Images.Value.Select(p => p.PhotoType));
			Assert.Equal(0, phone.Quit());
		}
		/// <summary>
		/// Each read creates a new temp picture file and returns its bytes.
		/// </summary>
		private static byte[] Png => File.ReadAllBytes(TestPhone.Picture(SKColors.Green, 32, 24));

		/// <summary>A photo screen for item NS41-001003 (no photos yet) on a recording screen.</summary>
		private async Task<(SellHoundStandalonePhotoViewModel, PresentationRecorder)> Screen(Func<string, object> answer, Func<string, object> settings)
		{
			var client = server.Client();
			var item = await client.GetItemAsync(new AuctionItemBarcode(1003));
			// DispatchProxy.Create returns an object derived from PresentationRecorder, so the
			// casts below reach its Answer and Calls.
			var presentation = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var fakeSettings = DispatchProxy.Create<ISettings, PresentationRecorder>();
			((PresentationRecorder)presentation).Answer = answer;
			((PresentationRecorder)fakeSettings).Answer = settings;
			// Item 1003 has no photos yet, and the two callbacks do nothing.
			return (new SellHoundStandalonePhotoViewModel(item.Barcode, item.Product, client, presentation, fakeSettings, _ => { }, _ => { }), (PresentationRecorder)presentation);
		}

		/// <summary>
		/// Row by row: with no tag, Submit is disabled and the photo message shows. A tag with no
		/// condition, or a condition without dimensions, gives the fields message. 11 detail photos
		/// plus cover, back and tag make 14, over the limit of 12.
		/// </summary>
		[Theory]
		[InlineData(false, null, 0, "Please capture each of the required photos before submitting to SellHound!")]
		[InlineData(true, null, 0, "Please ensure all required fields for SellHound submission have been provided!")]
		[InlineData(true, "New", 0, "Please ensure all required fields for SellHound submission have been provided!")]
		[InlineData(true, "New", 11, "Only 12 photos may be submitted. You currently have 14 photos, please delete the photos of your choice and resubmit.")]
		public async Task SubmitRefusesMissingPhotosFieldsAndTooManyPhotos(bool tag, string condition, int details, string message)
		{
			// Only the dimensions requirement is turned on; every other setting answers null.
			var (vm, screen) = await Screen(_ => null, n => n == "get_RequireDimensionsForSellHound" ? true : null);
			vm.AddImage(Png, PhotoType.CoverPhoto);
			vm.AddImage(Png, PhotoType.BackPhoto);
			if (tag) vm.AddImage(Png, PhotoType.TagPhoto);
			for (int i = 0; i < details; i++) vm.AddImage(Png, PhotoType.ItemDetailPhoto);
			vm.Condition = condition;
			// Dimensions are set only in the too-many-photos row, so the fields check passes there
			// and the photo count is what refuses.
			if (details > 0) vm.UnitWeight = vm.UnitLength = vm.UnitWidth = vm.UnitHeight = 1;

			Assert.Equal(tag, vm.SubmitCommand.CanExecute());
			await vm.SubmitCommand.ExecuteAsync();

			// Exactly one alert, with the row's message.
			Assert.Equal(new[] { message }, screen.Calls.Where(c => c.Name == "ShowAlertAsync").Select(c => c.Args[0]));
			// No PopAnyAsync call means the screen stays open after the refusal.
			Assert.DoesNotContain(screen.Calls, c => c.Name == "PopAnyAsync");
			// The zero-weight error is present exactly in the rows whose message asks for the
			// required fields.
			Assert.Equal(message.StartsWith("Please ensure"), vm.GetErrors(nameof(vm.UnitWeight)).Cast<Zalvira.UI.ViewModels.ValidationError>().Any(e => e.Message == "Unit weight cannot be zero"));
		}

		[Fact]
		public async Task TheFirstInAppCameraPhotoBecomesTheCover()
		{
			// Permission is granted and the camera returns one photo.
			var (vm, _) = await Screen(n => n == "TryCheckRequestPermissionAsync" ? true : n == "TakePhotosWithCustomCameraAsync" ? new List<byte[]> { Png } : null, _ => null);

			await vm.CaptureInitialPhotosAsync();

			Assert.Single(vm.CoverImages);
			// Only the cover alert turns off; the back and tag alerts stay visible.
			Assert.Equal((false, true, true), (vm.CoverAlertVisible, vm.BackAlertVisible, vm.TagAlertVisible));
		}
		[Fact]
		public async Task ACoverReplacementCancelledInTheCamera_ReleasesTheOldCoverAndAsksForANewOne()
		{
			// The camera returns no photos, as a cancelled camera session would.
			var (vm, _) = await Screen(n => n == "TryCheckRequestPermissionAsync" ? true : n == "TakePhotosWithCustomCameraAsync" ? new List<byte[]>() : null, _ => null);
			await vm.AddImageAsync(new MemoryStream(Png), PhotoType.CoverPhoto);
			var cover = Assert.Single(vm.CoverImages);

			await vm.ReplaceCoverCommand.ExecuteAsync();

			Assert.Equal((0, true, 0), (vm.CoverImages.Count, vm.CoverAlertVisible, vm.CoverCollectionHeight));
			// The replaced cover's bitmap is disposed, so reading it throws.
			Assert.Throws<ObjectDisposedException>(() => cover.Bitmap);
		}
		[Fact]
		public async Task ASubmissionRefusedByTheServerKeepsItsPhotosAndSucceedsOnRetry()
		{
			var client = server.Client();
			var picker = server.Client("msmith", "Shelf2024");
			var barcode = new AuctionItemBarcode(1008);
			// A second user locks item 1008 for picking, so the submission by the default client
			// is refused.
			var locked = await picker.GetItemAsync(barcode);
			locked.IsLockedForPicking = true;
			locked = await picker.UpdateItemAsync(locked);
			List<ProductImageViewModel> Photo()
			{
				// Each call makes new photo view models, so the three lists passed below do not
				// share photos.
				var photo = new ProductImageViewModel(client);
				photo.LoadFromNewData(SKBitmap.Decode(Png));
				return new List<ProductImageViewModel> { photo };
			}
			async Task<List<int>> StoredImages() => (await client.GetItemAsync(barcode)).Product.Images.Value.Select(i => i.ProductImageID).ToList();
			var images = await StoredImages();
			int cleaned = 0;
			PhotosUploadJob upload = null;
			// The callbacks capture the photo upload job and count clean-ups.
			var job = SellHoundSubmissionJob.StartNew(client, (await client.GetItemAsync(barcode)).Product, barcode, 1, 9, 5, 3, 0, null,
				Photo(), Photo(), Photo(), null, null, "New", "girls", null, p => upload = p, () => cleaned++);
			await job.Task.WaitAsync(TimeSpan.FromSeconds(30));
			// The failed submission runs no clean-up.
			Assert.Equal((SellHoundSubmissionJob.StatusText_Failed, 0), (job.StatusText, cleaned));
			// The upload fails too, and the item's stored images stay as they were before.
			await Assert.ThrowsAnyAsync<Exception>(() => upload.Task.WaitAsync(TimeSpan.FromSeconds(60)));
			Assert.Equal(images, await StoredImages());

			locked.IsLockedForPicking = false;
			await picker.UpdateItemAsync(locked);
			// After the lock is lifted, the manual retry completes the submission, runs the
			// clean-up once and sends three photos.
			await job.RetryManuallyAsync();

			Assert.Equal((SellHoundSubmissionJob.StatusText_Done, 1), (job.StatusText, cleaned));
			var product = (await client.GetItemAsync(barcode)).Product;
			Assert.Equal(3, server.App.Services.GetRequiredService<Zalvira.Server.Store>().Post(product.SellHoundID).Photos);
		}

		[Fact]
		public async Task ASubmissionWithoutACoverPhotoIsRefusedAndEndsFailed()
		{
			var client = server.Client();
			var barcode = new AuctionItemBarcode(1003);
			var none = new List<ProductImageViewModel>();
			PhotosUploadJob upload = null;
			// One empty list stands for the cover, back and tag photos, so there is no cover.
			var job = SellHoundSubmissionJob.StartNew(client, (await client.GetItemAsync(barcode)).Product, barcode, 1, 9, 5, 3, 0, null,
				none, none, none, null, null, "New", "girls", null, p => upload = p, () => { });
			await job.Task.WaitAsync(TimeSpan.FromSeconds(30));
			Assert.Equal(SellHoundSubmissionJob.StatusText_Failed, job.StatusText);
			// The upload job still ends without throwing, although the submission ends Failed.
			await upload.Task.WaitAsync(TimeSpan.FromSeconds(30));
		}
	}
}
