/*
 * Covers photography in direct-link mode, where photos taken on the phone go to the item open in
 * the desktop product editor, a role the test server also plays. A phone run photographs one item
 * twice with the in-app camera. It then shows that a third scan is refused while the previous item
 * still waits for photos, and finally checks that the server's images match the file byte for
 * byte. A theory drives PhotographyViewModel directly to show that a missing or unreachable
 * desktop address gives one alert and leaves no item being fetched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using SkiaSharp;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Proxy;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Direct-link photography (the server stand-in plays the desktop's product editor).</summary>
	public sealed class DirectLinkPhotographyTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public DirectLinkPhotographyTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task EachPhotoOfTheInAppCameraReachesTheDesktopsItem_AndABusyEditorIsReported()
		{
			// A small JPEG in a uniquely named temp file is the picture the photo command hands to
			// the in-app camera.
			string file = Path.Combine(Path.GetTempPath(), $"directlink-{Guid.NewGuid():N}.jpg");
			using (var bitmap = new SKBitmap(40, 30))
			using (var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
				File.WriteAllBytes(file, data.ToArray());
			// The extra arguments turn direct link on and choose the in-app camera over the system
			// one.
			using var phone = new PhoneSession(server, "IsDirectLinkEnabled=true", "UseSystemCamera=false");
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Photography]")}");
			phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Zalvira Photos\]"), "Button [Zalvira Photos]")}");
			phone.Until(@"^\d+ Button \[Scan Item\]");

			phone.Send("scan NS41-001009");
			// Opening the photo page hides the status bar and turns to landscape before the page
			// is listed.
			Assert.Equal(new[] { "[status bar] hidden", "[orientation] Landscape", "== DirectLinkPhotoPage ==" }, phone.Until("^== DirectLinkPhotoPage").TakeLast(3));
			// The shutter is the unlabelled button on the page listed once Direct Link appears.
			int shutter = PhoneSession.Number(phone.Until(@"Direct Link"), "Button []");
			// The picture is supplied once and the shutter tapped twice, so two images are
			// expected on the item.
			phone.Send($"photo {file}");
			phone.Send($"tap {shutter}");
			phone.Send($"tap {shutter}");
			phone.Send("wait 2");
			phone.Send("back");
			// Leaving the page restores portrait.
			phone.Until(@"^\[orientation\] Portrait");
			phone.Until(@"^\d+ Button \[Scan Item\]");

			phone.Send("scan NS41-001010");  // the editor moves on: the last item has its photos
			phone.Until("^== DirectLinkPhotoPage");
			phone.Send("back");
			phone.Until(@"^\d+ Button \[Scan Item\]");
			phone.Send("scan NS41-001011");  // refused: NS41-001010 still waits for photos
			phone.Until(@"^\[alert\] : Unable to open product editor on PC\. Please make sure the editor is closed and try again\.");
			Assert.Equal(0, phone.Quit());

			// Each stored image URL must serve exactly the bytes of the file, so the photos arrive
			// unchanged.
			var images = (await server.Client().GetItemAsync(new AuctionItemBarcode(1009))).Product.Images.Value;
			using var http = new HttpClient();
			Assert.Equal(2, images.Count);
			foreach (var image in images)
				Assert.Equal(File.ReadAllBytes(file), await http.GetByteArrayAsync(image.ImageUrl));
		}

		[Theory]
		[InlineData("", "Direct link mode requires an auction service address.")]
		[InlineData("127.0.0.1:1", "An error has occurred while pulling the item.")]
		public async Task AScanWithoutADesktopToReach_IsReportedAndOpensNothing(string address, string message)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var settings = DispatchProxy.Create<ISettings, PresentationRecorder>();
			((PresentationRecorder)settings).Answer = name => name switch
			{
				"get_" + nameof(ISettings.IsDirectLinkEnabled) => true,
				"get_" + nameof(ISettings.AuctionServiceAddress) => address,
				_ => null
			};
			var directLink = new DirectLinkServiceClient(() => new DirectLinkProxy(ServerFixture.Soap11, new EndpointAddress($"http://{address}/directlink")));
			// The last argument supplies photos as an empty list.
			var vm = new PhotographyViewModel(server.Client(), directLink, screen, settings, new Zalvira.App.Mobile.Host.WedgeBarcodeReader(),
				() => Task.FromResult(new List<Stream>()));

			await vm.ScanItemAsync(this, new AuctionItemBarcode(1012));

			var calls = ((PresentationRecorder)screen).Calls;
			Assert.Equal("ShowAlertAsync", Assert.Single(calls).Name);
			Assert.Contains(message, string.Join(" ", calls[0].Args));
			// The busy flag is cleared after the failure.
			Assert.False(vm.IsGettingItem);
		}
	}
}
