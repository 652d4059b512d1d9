/*
 * Uploads a product's photos through the auction service client, reports status text and
 * fractional progress through property-change notifications, and then saves the product. StartNew
 * builds the job and starts StartAsync without awaiting it. Callers watch for completion through
 * Task, which is backed by a TaskCompletionSource. If a run fails, the job counts down, reloads
 * the product and runs again, up to two times. A failure whose text matches the eBay picture error
 * makes the retry skip the marketplace update.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
	public class PhotosUploadJob : INotifyPropertyChanged
	{
		public const string StatusText_SavingChanges = "Saving changes";
		public const string StatusText_Done = "Done";
		public const string StatusText_Done_MarketplaceFail = "Done, Unable to update photos on ebay.";
		public const string StatusText_Failed = "Failed (Tap to retry)";

		public const string EbayImageUpdateError = "Pictures cannot be edited because this listing has pending offers, or the maximum number of pictures has been reached.";


		private readonly IAuctionServiceClient auctionServiceClient;
		private Product product;
		private readonly IReadOnlyList<PhotosUploadJobPhoto> photos;
		/// <summary>
		/// Set by StartNew and replaced by RetryManuallyAsync, so Task always reflects the most
		/// recent run.
		/// </summary>
		private TaskCompletionSource<object> tcs;


		private PhotosUploadJob(IAuctionServiceClient auctionServiceClient, AuctionItemBarcode barcode, Product product, IReadOnlyList<PhotosUploadJobPhoto> photos)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));

			Barcode = barcode;

			this.product = product ?? throw new ArgumentNullException(nameof(product));
			Title = product.Title;
			this.photos = photos ?? throw new ArgumentNullException(nameof(photos));
		}

		public Task Task => tcs.Task;
		public event PropertyChangedEventHandler PropertyChanged;

		public string Title { get; }

		string _StatusText;
		public string StatusText
		{
			get => _StatusText;
			private set
			{
				if (value != _StatusText)
				{
					_StatusText = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusText)));
				}
			}
		}

		decimal _Progress;
		public decimal Progress
		{
			get => _Progress;
			private set
			{
				if (value != _Progress)
				{
					_Progress = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
				}
			}
		}

		public AuctionItemBarcode Barcode { get; }

		public static PhotosUploadJob StartNew(IAuctionServiceClient auctionServiceClient, AuctionItemBarcode barcode, Product product, IReadOnlyList<PhotosUploadJobPhoto> photos)
		{
			// The returned task is dropped on purpose, because StartAsync catches its own
			// exceptions and passes the outcome to tcs.
			var job = new PhotosUploadJob(auctionServiceClient, barcode, product, photos) { tcs = new TaskCompletionSource<object>() };
			job.StartAsync(false);
			return job;
		}

		private async Task StartAsync(bool refreshProduct, bool notifyMarketplace = true)
		{
			try
			{
				var i = 0;
				Progress = decimal.Zero;

				// The reloaded product's images are dropped as the caller cleared them before the
				// first try: the loop below adds every photo of the job again.
				if (refreshProduct)
				{
					product = await auctionServiceClient.GetProductAsync(product.ProductID);
					product.Images.Value.Clear();
				}

				foreach (var image in photos)
				{
					StatusText = $"Uploading image {i + 1} of {photos.Count}";
					var pi = image.ProductImage;
					try
					{
						pi.AndroidVersion = VersionTracking.CurrentVersion;
					}
					catch (Exception)
					{
						pi.AndroidVersion = "Unknown";
					}
					
					// An unmodified photo keeps its existing ProductImage and is added again
					// without uploading. A modified photo is uploaded and replaced by the image
					// the service returns.
					if (image.IsModified)
					{
						pi.ProductID = product.ProductID;
						pi = await auctionServiceClient.UploadProductImageAsync(new UploadImagePayload
						{
							Image = pi,
							Data = new ProductImageData("jpg", image.ImageData)
						});
					}

					product.Images.Value.Add(pi);
					// The decimal cast avoids integer division. For example, with 4 photos, after
					// the third photo i is 3 and Progress is 0.75.
					Progress = (decimal)++i / photos.Count;
				}

				StatusText = StatusText_SavingChanges;

				// This is false only on the retry that follows the eBay picture error. In that
				// case false is passed as the second argument, and the status reports that the
				// marketplace update failed.
				if(notifyMarketplace)
				{
					await auctionServiceClient.UpdateProductAsync(product, true, false);
					StatusText = StatusText_Done;
				}
				else
                {
					await auctionServiceClient.UpdateProductAsync(product, false, false);
					StatusText = StatusText_Done_MarketplaceFail;
				}

				Progress = 1.0m;
				// Keeps the finished status visible for 2.5 seconds before Task completes.
				await Task.Delay(2500);

				tcs.SetResult(null);
			}
			catch (Exception ex)
			{
				Progress = decimal.Zero;

				var exString = ex.ToString();

				// With timesRetried at 0 or 1, the job retries. After two retries, a third failure
				// falls through to logging and faults the task.
				if(timesRetried < 2 && exString.Contains(EbayImageUpdateError))
				{
					await ShowRetryStatus();

					timesRetried++;
					await StartAsync(true, false);
					// The nested run has already completed or faulted tcs, so returning here keeps
					// it from being set twice.
					return;
				}

				if (timesRetried < 2)
				{
					await ShowRetryStatus();
					timesRetried++;
					await StartAsync(true);
					return;
				}

				Logger.LogException(ex);
				StatusText = StatusText_Failed;

				tcs.TrySetException(ex);
			}
		}

		public async Task RetryManuallyAsync()
		{
			// Page calls us, so don't retry in the backround. They have tapped the job.
			timesRetried = 0;
			// A new source is needed because the previous one may already be faulted and cannot be
			// completed again.
			tcs = new TaskCompletionSource<object>();
			await StartAsync(true);
		}

		/// <summary>
		/// Counts automatic retries across nested StartAsync calls. Only RetryManuallyAsync resets
		/// it.
		/// </summary>
		int timesRetried = 0;

		async Task ShowRetryStatus()
		{
			for (int i = 0; i < 5; i++)
			{
				// Shows 5, 4, 3, 2 and 1, one second apart.
				StatusText = $"Retrying in {5 - i}...";
				await Task.Delay(1000);
			}
		}
	}
}
