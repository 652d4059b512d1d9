/*
 * Dialog that asks which PhotoType an incoming image belongs to and passes it to the images
 * picker. AddImageCommand parses its parameter into a PhotoType, creates an ImageEditViewModel
 * through the factory and loads the stored bytes, which marks the image new. It then adds the view
 * model to the picker and closes the dialog with false. Cancel and any failure inside
 * AddImageCommandExecute close it with true.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class ImageMonitorViewModel : DialogViewModel
    {
        public override string DialogTitle => "Image Mointor Control";
        public string DialogMessage    => "Please set the image category for " + this.FileName;

        private readonly Func<ImageEditViewModel> ImageEditViewModelFactory;

        private readonly string FileName;

        private ImagesPickerViewModel _ImageEditVM;
        public ImagesPickerViewModel ImagePickerVM
        {
            get { return _ImageEditVM; }
            set { SetProperty(ref _ImageEditVM, value); }
        }

        public byte[] ImageData { get; private set; }

        public AsyncCommand AddImageCommand { get; set; }
        public ICommand Cancel { get; }

        public ImageMonitorViewModel(ImagesPickerViewModel vm, Func<ImageEditViewModel> imageEditFactory, byte[] imageData, string fileName)
        {
            this.ImagePickerVM = vm ?? throw new ArgumentNullException("ImagesPickerViewModel was not provided!");
            this.ImageEditViewModelFactory = imageEditFactory ?? throw new ArgumentNullException("ImageEditFacotyr was not provided!");
            this.ImageData = imageData ?? throw new ArgumentNullException("ImageData was not provided!");
            this.FileName = fileName ?? throw new ArgumentNullException("File name was not provided!");

            this.AddImageCommand = new AsyncCommand(
                async param =>
                {
                    // Parsing ignores case; an unparsable or null parameter throws here, outside
                    // the try in AddImageCommandExecute, so the dialog stays open.
                    await this.AddImageCommandExecute((PhotoType)Enum.Parse(typeof(PhotoType), param.ToString(), true));
                }
                );

            this.Cancel = new RelayCommand(() => OnCloseDialogRequest(true));
        }

        /// <summary>
        /// The catch-all closes with the same value as Cancel, so the dialog result cannot tell a
        /// failure from a cancellation.
        /// </summary>
        private async Task AddImageCommandExecute(PhotoType type)
        {
            try
            {
                var editVm = this.ImageEditViewModelFactory.Invoke();

                editVm.LoadFromImageData(this.ImageData);

                await this.ImagePickerVM.AddImageEditViewModel(editVm, false, type, false);

                OnCloseDialogRequest(false);
            }
            catch (Exception)
            {
                OnCloseDialogRequest(true);
            }
        }
    }
}
