/*
 * Holds a product's photos in six observable collections, one per photo type, and tracks what must
 * reach the server later. Photos come in three ways: LoadProductImagesAsync loads stored images,
 * the photo taker calls back into AddNewImage or AddNewImageAsync, or a caller uses
 * AddImageEditViewModel. Each photo gets a Remove handler bound to the collection it joined.
 * Removing a stored photo queues it in removedImages. ConfirmImagesAsync deletes the queued
 * photos, uploads new or modified ones, collects every photo's ProductImage and passes the
 * product's new version to the callback. photoTypeToStore is shared state: the camera and gallery
 * commands set it before the photo taker delivers images.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    /// <summary>
    /// The product's photos, one collection per photo type. New, rotated and removed photos stay
    /// local until ConfirmImagesAsync uploads them and returns the product's image list.
    /// </summary>
    public class ImagesPickerViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;
        private readonly Func<ImageEditViewModel> imageEditViewModelFactory;
        private readonly IPhotoTaker photoTaker;
        /// <summary>
        /// Maps each photo type to its public collection. It is the single route for adding photos,
        /// removing them and confirming them, so a type missing here cannot get its own collection.
        /// </summary>
        private readonly Dictionary<PhotoType, ObservableCollection<ImageEditViewModel>> collections;
        /// <summary>
        /// Stored photos the user removed. They are deleted on the server at the next confirm, or
        /// forgotten by Cleanup.
        /// </summary>
        private readonly List<ProductImage> removedImages = new List<ProductImage>();
        /// <summary>
        /// Set by each load. ConfirmImagesAsync calls it with the product's fresh version after any
        /// change.
        /// </summary>
        private Action<Guid> updateProductVersion;

        /// <summary>
        /// The photo taker is built for this picker, since it hands the photos back through
        /// AddNewImage and AddNewImageAsync.
        /// </summary>
        public ImagesPickerViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation, Func<ImageEditViewModel> imageEditViewModelFactory, Func<ImagesPickerViewModel, IPhotoTaker> photoTakerFactory)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.imageEditViewModelFactory = imageEditViewModelFactory ?? throw new ArgumentNullException(nameof(imageEditViewModelFactory));
            photoTaker = (photoTakerFactory ?? throw new ArgumentNullException(nameof(photoTakerFactory)))(this);

            collections = new Dictionary<PhotoType, ObservableCollection<ImageEditViewModel>>
            {
                [PhotoType.Default] = ImageEditViewModels,
                [PhotoType.SH_Cover] = SH_CoverImageEditViewModels,
                [PhotoType.SH_Back] = SH_BackImageEditViewModels,
                [PhotoType.SH_Tag] = SH_TagImageEditViewModels,
                [PhotoType.SH_Detail] = SH_DetailImageEditViewModels,
                [PhotoType.SH_Blemish] = SH_BlemishImageEditViewModels,
            };
            // Every add, remove or move in any collection re-raises all six count texts.
            foreach (var collection in collections.Values)
                collection.CollectionChanged += (sender, e) => NotifyCountTexts();

            // The photo type is recorded before the camera opens, because the taken photos return
            // later through AddNewImage and AddNewImageAsync without a type.
            TakePhotosCommand = new AsyncCommand(param => { photoTypeToStore = ParsePhotoType(param); return photoTaker.LaunchCamera("Product Photos"); });
            GetGalleryImageCommand = new AsyncCommand(param => { photoTypeToStore = ParsePhotoType(param); return photoTaker.GetImageStreamAsync(); });
            ShowImageDetailsCommand = AsyncCommand.Create<ImageEditViewModel>(ShowImageDetailsCommandExecuteAsync);
            ShowCarouselCommand = RelayCommand.Create<ImageEditViewModel>(vm => { SelectedImage = vm; ShowCarousel = true; });
            HideCarouselCommand = new RelayCommand(() => ShowCarousel = false);
            HideCombineCarouselCommand = new RelayCommand(() => ShowCombineCarousel = false);
        }

        /// <summary>
        /// Read when each delivered photo is added. It keeps the last command's type until another
        /// command runs.
        /// </summary>
        private PhotoType photoTypeToStore = PhotoType.Default;

        public ObservableCollection<ImageEditViewModel> ImageEditViewModels { get; } = new ObservableCollection<ImageEditViewModel>();
        public ObservableCollection<ImageEditViewModel> SH_CoverImageEditViewModels { get; } = new ObservableCollection<ImageEditViewModel>();
        public ObservableCollection<ImageEditViewModel> SH_BackImageEditViewModels { get; } = new ObservableCollection<ImageEditViewModel>();
        public ObservableCollection<ImageEditViewModel> SH_TagImageEditViewModels { get; } = new ObservableCollection<ImageEditViewModel>();
        public ObservableCollection<ImageEditViewModel> SH_DetailImageEditViewModels { get; } = new ObservableCollection<ImageEditViewModel>();
        public ObservableCollection<ImageEditViewModel> SH_BlemishImageEditViewModels { get; } = new ObservableCollection<ImageEditViewModel>();

        public string ImageCountText => CountText(ImageEditViewModels);
        public string SH_CoverImageCountText => CountText(SH_CoverImageEditViewModels);
        public string SH_BackImageCountText => CountText(SH_BackImageEditViewModels);
        public string SH_TagImageCountText => CountText(SH_TagImageEditViewModels);
        public string SH_DetailImageCountText => CountText(SH_DetailImageEditViewModels);
        public string SH_BlemishImageCountText => CountText(SH_BlemishImageEditViewModels);

        /// <summary>
        /// Images are fetched from this address followed by the file name.
        /// </summary>
        public string S3Prefix => ConfigurationManager.AppSettings["S3UrlPrefix"] + auctionServiceClient.Neatoken.ClientUserName.ToLower().Trim() + "/";

        private bool _SellHoundVeiwModelsEnable;
        public bool SellHoundVeiwModelsEnable
        {
            get => _SellHoundVeiwModelsEnable;
            set => SetProperty(ref _SellHoundVeiwModelsEnable, value);
        }

        private ImageEditViewModel _SelectedImage;
        public ImageEditViewModel SelectedImage
        {
            get => _SelectedImage;
            set => SetProperty(ref _SelectedImage, value);
        }

        private bool _ShowCarousel;
        public bool ShowCarousel
        {
            get => _ShowCarousel;
            set => SetProperty(ref _ShowCarousel, value);
        }

        private bool _ShowCombineCarousel;
        public bool ShowCombineCarousel
        {
            get => _ShowCombineCarousel;
            set => SetProperty(ref _ShowCombineCarousel, value);
        }

        public AsyncCommand TakePhotosCommand { get; }
        public AsyncCommand GetGalleryImageCommand { get; }
        public AsyncCommand ShowImageDetailsCommand { get; }
        public RelayCommand ShowCarouselCommand { get; }
        public RelayCommand HideCarouselCommand { get; }
        public RelayCommand HideCombineCarouselCommand { get; }

        public async Task LoadProductImagesAsync(IEnumerable<ProductImage> images, Action<Guid> updateProductVersion)
        {
            this.updateProductVersion = updateProductVersion;
            // Disposes and drops the previous photos and any pending deletions before the new set
            // loads.
            Cleanup();

            using (new BusyHold(this))
            {
                foreach (var image in images)
                {
                    var viewModel = imageEditViewModelFactory();
                    // The second argument is true for images whose ImageUrl is null or empty.
                    await viewModel.LoadFromExistingAsync(image, string.IsNullOrEmpty(image.ImageUrl));
                    // Each image goes to the collection of its own PhotoType. A type without a
                    // collection goes to the general photos.
                    Add(viewModel, false, image.PhotoType);
                }
            }
        }

        /// <summary>
        /// Adds a photo as the type chosen by the last take-photos or gallery command.
        /// </summary>
        public void AddNewImage(byte[] imageData)
        {
            var viewModel = imageEditViewModelFactory();
            viewModel.LoadFromImageData(imageData);
            Add(viewModel, false, photoTypeToStore);
        }

        public async Task AddNewImageAsync(Stream stream)
        {
            var viewModel = imageEditViewModelFactory();
            await viewModel.LoadFromImageDataAsync(stream);
            Add(viewModel, false, photoTypeToStore);
        }

        /// <summary>
        /// Completes synchronously. The returned Task lets callers await it like the other add
        /// paths.
        /// </summary>
        public Task AddImageEditViewModel(ImageEditViewModel viewModel, bool insertFirst, PhotoType photoType, bool select)
        {
            Add(viewModel, insertFirst, photoType);
            if (select)
                SelectedImage = viewModel;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Uploads new and changed photos, deletes removed ones and returns every photo in display
        /// order, the general photos first.
        /// </summary>
        public async Task<NavigationObject<List<ProductImage>>> ConfirmImagesAsync(ProductID productID)
        {
            // A removal alone counts as a change, so the product version is refreshed even when
            // nothing is uploaded.
            bool changed = removedImages.Count > 0;

            foreach (var image in removedImages)
                await auctionServiceClient.MarkProductImageAsDeleted(productID.Value, image.ProductImageID);
            // The queue is cleared once every deletion has been awaited. If a deletion throws, the
            // whole queue stays for the next confirm.
            removedImages.Clear();

            var images = new List<ProductImage>();
            // Photos are collected collection by collection and in each collection's order, so the
            // returned list follows the on-screen arrangement.
            foreach (var pair in collections)
            {
                foreach (var viewModel in pair.Value)
                {
                    if (viewModel.IsNewOrModified)
                    {
                        viewModel.ProductImage.ProductID = productID;
                        // The collection a photo sits in decides its stored type, not the type it
                        // was loaded with.
                        viewModel.ProductImage.PhotoType = pair.Key;
                        // The uploaded result replaces the local ProductImage, so later confirms
                        // and removals see the server's copy, including its ID.
                        viewModel.ProductImage = await auctionServiceClient.UploadProductImageAsync(new UploadImagePayload
                        {
                            Image = viewModel.ProductImage,
                            Data = new ProductImageData("jpg", viewModel.ExportAsJpeg(90))
                        });
                        // Clearing the flag keeps the next confirm from uploading the photo again.
                        // If a later upload throws, photos already uploaded stay cleared.
                        viewModel.IsNewOrModified = false;
                        changed = true;
                    }
                    // Unchanged photos are returned too, so the list holds every photo, not just
                    // the uploaded ones.
                    images.Add(viewModel.ProductImage);
                }
            }

            // Uploads change the stored product, so the editor takes its new version.
            if (changed && updateProductVersion != null)
                updateProductVersion((await auctionServiceClient.GetProductAsync(productID)).Version);

            return images;
        }

        /// <summary>
        /// Disposes every photo view model, empties all collections and drops pending deletions.
        /// Those deletions are then never sent.
        /// </summary>
        public void Cleanup()
        {
            foreach (var collection in collections.Values)
            {
                foreach (var viewModel in collection)
                    viewModel.Dispose();
                collection.Clear();
            }
            removedImages.Clear();
        }

        private void Add(ImageEditViewModel viewModel, bool insertFirst, PhotoType photoType)
        {
            // An unknown photo type falls back to the general collection.
            var collection = collections.TryGetValue(photoType, out var c) ? c : ImageEditViewModels;
            // The handler captures the collection chosen here. Move keeps a photo in the same
            // collection, so the capture stays valid.
            viewModel.Remove += (sender, e) => Remove(collection, viewModel);
            if (insertFirst)
                collection.Insert(0, viewModel);
            else
                collection.Add(viewModel);
        }

        private void Remove(ObservableCollection<ImageEditViewModel> collection, ImageEditViewModel viewModel)
        {
            // Returns early if the photo is no longer in the collection. A repeated Remove event
            // therefore neither queues the photo twice nor disposes it twice.
            if (!collection.Remove(viewModel))
                return;
            // Only photos already stored on the server need deleting there.
            if (viewModel.ProductImage.ProductImageID > 0)
                removedImages.Add(viewModel.ProductImage);
            viewModel.Dispose();
        }

        private async Task ShowImageDetailsCommandExecuteAsync(ImageEditViewModel viewModel)
        {
            // First throws if the view model is in no collection.
            var collection = collections.Values.First(c => c.Contains(viewModel));
            string result = await presentation.ShowActionSheetAsync("Image", "Cancel", null, "Delete", "Move Up", "Move Down", "Rotate Right", "Rotate Left");
            // The index is read after the action sheet closes, so it reflects any change made
            // while the sheet was open.
            var index = collection.IndexOf(viewModel);

            switch (result)
            {
                case "Delete":
                    Remove(collection, viewModel);
                    break;
                case "Move Up":
                    // Move Up on the first photo becomes Move(0, 0) and leaves the order
                    // unchanged.
                    collection.Move(index, Math.Max(0, index - 1));
                    break;
                case "Move Down":
                    // Move Down on the last photo keeps it last. For example, with 3 photos at
                    // index 2, it becomes Move(2, 2).
                    collection.Move(index, Math.Min(collection.Count - 1, index + 1));
                    break;
                case "Rotate Right":
                    await viewModel.RotateRightCommand.ExecuteAsync();
                    break;
                case "Rotate Left":
                    await viewModel.RotateLeftCommand.ExecuteAsync();
                    // Cancel, or any other result, matches no case and changes nothing.
                    break;
            }
        }

        private static PhotoType ParsePhotoType(object param)
            => param == null ? PhotoType.Default : (PhotoType)Enum.Parse(typeof(PhotoType), param.ToString(), true);

        /// <summary>
        /// For example, a collection of 3 gives "3 Photos". A single photo still reads "1 Photos".
        /// </summary>
        private static string CountText(ICollection<ImageEditViewModel> images) => $"{images.Count} Photos";

        private void NotifyCountTexts()
        {
            NotifyPropertyChanged(nameof(ImageCountText));
            NotifyPropertyChanged(nameof(SH_CoverImageCountText));
            NotifyPropertyChanged(nameof(SH_BackImageCountText));
            NotifyPropertyChanged(nameof(SH_TagImageCountText));
            NotifyPropertyChanged(nameof(SH_DetailImageCountText));
            NotifyPropertyChanged(nameof(SH_BlemishImageCountText));
        }
    }
}
