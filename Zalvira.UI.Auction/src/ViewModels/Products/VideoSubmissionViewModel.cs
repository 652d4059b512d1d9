/*
 * Lets the user pick a local video file, upload it to eBay for one product through the auction
 * service, and later view that video's metadata. AddVideoCommand reads the whole file into memory.
 * It first creates a metadata record to obtain a video ID, then uploads the bytes under that ID.
 * On success it stores the ID on the product passed to the constructor. GetUploadStatus looks up
 * metadata by that stored ID and shows it in an alert.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Xamarin.Essentials;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class VideoSubmissionViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IAppstate appstate;
        private readonly IPresentation presentation;

        /// <summary>
        /// The product object the caller passed in. The new video ID is written onto it directly,
        /// so anyone holding the same object sees it.
        /// </summary>
        private Product originalProduct { get; set; }
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetProperty(ref _Title, value);
            }
        }

        private string _Description;
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetProperty(ref _Description, value);
            }
        }

        private int _Size;
        public int Size
        {
            get
            {
                return _Size;
            }
            set
            {
                SetProperty(ref _Size, value);
            }
        }
        
        private bool _ShowGetVideoStatus = false;
        public bool ShowGetVideoStatus
        {
            get
            {
                return _ShowGetVideoStatus;
            }
            set
            {
                SetProperty(ref _ShowGetVideoStatus, value);
            }
        }

        public bool _ShowVideoSubmissionControls = false;
        public bool ShowVideoSubmissionControls
        {
            get
            {
                return _ShowVideoSubmissionControls;
            }
            set
            {
                SetProperty(ref _ShowVideoSubmissionControls, value);
            }
        }
        
        public AsyncCommand AddVideoCommand { get; set; }
        public AsyncCommand GetUploadStatus { get; set; }

        /// <summary>
        /// All four arguments are required. A null for any of them throws ArgumentNullException.
        /// </summary>
        public VideoSubmissionViewModel(IAuctionServiceClient auctionServiceClient, IAppstate appstate, IPresentation presentation, Product product)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            originalProduct = product ?? throw new ArgumentNullException(nameof(product));
            AddVideoCommand = new AsyncCommand(AddVideoCommandExecute);
            GetUploadStatus = new AsyncCommand(GetUploadStatusCommandExecute);

            // A product that already has a video ID shows the status control straight away.
            // Otherwise the control appears only after a successful upload.
            if (!string.IsNullOrEmpty(originalProduct.EbayVideoID))
            {
                ShowGetVideoStatus = true;
            }
        }

        public async Task AddVideoCommandExecute()
        {
            // The first selected path is used; nothing is done when no file is picked.
            string path = presentation.ShowFileOpen("Add Video", "Video|*.mp4;*.m4v;*.mp4v;|All Files|*.*", false)?.FirstOrDefault();
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            FileInfo fileInfo = new FileInfo(path);

            Title = fileInfo.Name;
            // The cast to int wraps for files larger than int.MaxValue bytes. The same cast is
            // used for the read length in VideoToByteArray.
            Size = (int)fileInfo.Length;

            byte[] videoData = VideoToByteArray(fileInfo);

            // Metadata must exist before the upload, because the upload is addressed by the
            // VideoID this call returns. Description is whatever the user entered and may be null.
            var createVideoResponse = await auctionServiceClient.CreateEbayVideoMetadata(new EbayVideoMetadata()
            {
                classification = new string[] { "ITEM" },
                size = Size,
                title = Title,
                description = Description
            });

            // A false result leaves the product's video ID unchanged and shows the failure alert.
            // Exceptions from either service call are not caught in this method.
            if (await auctionServiceClient.UploadEbayVideo(new UploadEbayVideoPayload()
            {
                videoByteArray = videoData,
                video_id = createVideoResponse.VideoID
            }))
            {
                originalProduct.EbayVideoID = createVideoResponse.VideoID;
                ShowGetVideoStatus = true;

                await presentation.ShowAlertAsync("The video submission was successful!");
            }
            else
            {
                await presentation.ShowAlertAsync("The video failed to upload to Ebay. Please try again. If this issue persists, contact Belrifen support.");
            }
        }

        /// <summary>
        /// A null metadata result shows nothing. Any exception is reduced to an alert with its
        /// message.
        /// </summary>
        public async Task GetUploadStatusCommandExecute()
        {
            try
            {
                // Uses the ID stored on the product, whether it came from the constructor's
                // product or from an earlier upload in AddVideoCommandExecute.
                var videoData = await auctionServiceClient.GetEbayVideoFullMetadata(originalProduct.EbayVideoID);
                if (videoData != null)
                {
                    await presentation.ShowAlertAsync(($"Video metadata for Product {originalProduct.ProductID}:\n\n") +
                        $"Status: {videoData.status}\n" +
                        $"Description: {videoData.description}\n" +
                        $"Expiration Date: {videoData.expirationDate}\n" +
                        $"Video ID: {videoData.videoId}");
                }
            }
            catch(Exception e)
            {
                await presentation.ShowAlertAsync(e.Message);
            }
        }

        /// <summary>
        /// Reads the file in one ReadBytes call for its full length. ReadBytes returns fewer bytes
        /// only if the stream ends first.
        /// </summary>
        private byte[] VideoToByteArray(FileInfo info)
        {
            // Open file for reading
            System.IO.FileStream _FileStream =
               new FileStream(info.FullName, FileMode.Open, FileAccess.Read);
            // Attach reader to _FileStream
            System.IO.BinaryReader _BinaryReader = new BinaryReader(_FileStream);
            // convert to byte[]
            byte[] byteArray = _BinaryReader.ReadBytes((int)info.Length);

            // Closing the FileStream releases the file. The BinaryReader wraps that same stream.
            _FileStream.Close();
            return byteArray;
        }
    }
}
