/*
 * Wraps one product image for editing. Image bytes come from a URL, the auction service, a local
 * file or a stream, and go into an IImageEditor made by the injected factory. Each change to the
 * editor's PreviewImageData is copied into two bindable stream factories: the full image and a
 * re-encoded preview. The load methods set IsNewOrModified to record whether the image differs
 * from the one already stored. The rotate and external-editor commands get the editor through
 * GetImageEditorAsync, which downloads the image if no editor exists yet; they then mark the image
 * modified and invoke the Update callback.
 */
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using MivoTec.Common;
using SkiaSharp;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvira.Biz.Common;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public sealed class ImageEditViewModel : Zalvira.UI.ViewModels.ViewModel, IDisposable
	{
        private readonly IImageEditorFactory imageEditorFactory;
        private readonly IAppstate appstate;
	    private readonly IAuctionServiceClient serviceClient;
        /// <summary>
        /// Null until a load method or GetImageEditorAsync creates an editor, and replaced on every
        /// later load; ExportAsJpeg throws while it is null and Dispose resets it to null.
        /// </summary>
        private IImageEditor _ImageEditor;

        /// <summary>
        /// Holds a Func&lt;Stream&gt; rather than bytes, so every reader of the binding gets its
        /// own fresh MemoryStream over the same array.
        /// </summary>
        private object _ImageSource;
        public object ImageSource
        {
            get { return _ImageSource; }
            private set { SetProperty(ref _ImageSource, value); }
        }

        private object _PreviewImageSource;
        public object PreviewImageSource
        {
            get { return _PreviewImageSource; }
            private set { SetProperty(ref _PreviewImageSource, value); }
        }

        /// <summary>
        /// Set to false only after LoadFromExistingAsync fetches the stored image normally; local
        /// loads, rotations, external edits and the 404 fallback set it to true.
        /// </summary>
        private bool _IsNewOrModified;

        public bool IsNewOrModified
        {
            get { return _IsNewOrModified; }
            set { SetProperty(ref _IsNewOrModified, value); }
        }

        public Zalvira.WCF.Auction.Biz.ProductImage ProductImage { get; set; }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value); }
        }

        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set { SetProperty(ref _FileName, value); }
        }

        public ICommand RemoveCommand { get; }

        public RelayCommand MarkAsSelected { get; }

        public AsyncCommand RotateLeftCommand { get; }

        public AsyncCommand RotateRightCommand { get; }

        public AsyncCommand EditUsingExternalEditorCommand { get; }

        /// <summary>
        /// Optional callback run after rotations and external edits; the task it returns is not
        /// awaited here.
        /// </summary>
        public Func<Task> Update;

        public ImageEditViewModel(IImageEditorFactory imageEditorFactory, IAppstate appstate, IAuctionServiceClient serviceClient)
        {
            this.imageEditorFactory = imageEditorFactory ?? throw new ArgumentNullException(nameof(imageEditorFactory));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.serviceClient = serviceClient ?? throw new ArgumentNullException(nameof(serviceClient));

            // An empty ProductImage lets GetImageEditorAsync read ImageUrl and FileName before any
            // existing image has been loaded.
            this.ProductImage = new ProductImage();
            this.MarkAsSelected = new RelayCommand(() => IsSelected = true);
            this.RemoveCommand = new RelayCommand(this.RemoveCommandExecute);
            this.RotateLeftCommand = new AsyncCommand(this.RotateLeftCommandExecuteAsync);
            this.RotateRightCommand = new AsyncCommand(this.RotateRightCommandExecuteAsync);
            this.EditUsingExternalEditorCommand = new AsyncCommand(this.EditUsingExternalEditorCommandExecuteAsync);
        }

        /// <summary>
        /// Returns the cached editor if there is one; otherwise it downloads the image and builds
        /// an editor. The first branch runs when ImageUrl is non-null; the second runs when there
        /// is still no editor and ImageUrl is null or empty.
        /// </summary>
        private async Task<IImageEditor> GetImageEditorAsync()
        {
            if (this._ImageEditor == null && (this.ProductImage?.ImageUrl != null))
            {
                using (new BusyHold(this))
                {
                    var imageData = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(ProductImage.ImageUrl));
                    this.CreateImageEditor(imageData);
                }
            }

            if (this._ImageEditor == null && string.IsNullOrEmpty(this.ProductImage?.ImageUrl))
            {
                using (new BusyHold(this))
                {
                    // The URL joins the S3UrlPrefix app setting, the lower-cased, trimmed
                    // Username, a slash and FileName; for example, Username " User1 " and FileName
                    // "a.jpg" give prefix + "user1/a.jpg".
                    var imageData = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(ConfigurationManager.AppSettings["S3UrlPrefix"] + ProductImage.Username.ToLower().Trim() + "/" + ProductImage.FileName ?? ""));
                    this.CreateImageEditor(imageData);
                }
            }
            return this._ImageEditor;
        }

        /// <summary>
        /// Attaches the PreviewImageData handler before Load, so a preview change raised while
        /// loading already refreshes ImageSource and PreviewImageSource.
        /// </summary>
        private void CreateImageEditor(byte[] imageData)
        {
            using (new BusyHold(this))
            {
                this._ImageEditor = this.imageEditorFactory.CreateInstance();
                PropertyBinding.SetHandler(this._ImageEditor, "PreviewImageData", () =>
                {
                    this.RefreshImageSource(this._ImageEditor.PreviewImageData);
                });
                this._ImageEditor.Load(imageData);
            }
        }

        /// <summary>
        /// Same sequence as the byte overload, but loads asynchronously; the caller owns the stream
        /// and must keep it open until this task completes.
        /// </summary>
        private async Task CreateImageEditor(Stream sourceStream)
        {
            using (new BusyHold(this))
            {
                this._ImageEditor = this.imageEditorFactory.CreateInstance();
                PropertyBinding.SetHandler(this._ImageEditor, "PreviewImageData", () => { this.RefreshImageSource(this._ImageEditor.PreviewImageData); });
                await this._ImageEditor.LoadAsync(sourceStream);
            }
        }

        /// <summary>
        /// Decodes the bytes with SkiaSharp and re-exports them through ImageUtility.ExportImage as
        /// JPEG with the same arguments RefreshImageSource uses. The result is wrapped in a stream
        /// factory that creates a new MemoryStream on each call.
        /// </summary>
        public static object RenderMotifImageSource(byte[] imageData)
        {
            // resize image for use as a preview
            using (var renderBitmap = SKBitmap.Decode(imageData))
            {
                var resizedImageData = ImageUtility.ExportImage(renderBitmap, 250000, SKEncodedImageFormat.Jpeg, 100);
                return new Func<Stream>(() => new MemoryStream(resizedImageData));
            }
        }

        /// <summary>
        /// ImageSource gets the editor's bytes unchanged, while PreviewImageSource gets a JPEG
        /// re-export of them; the decoded bitmap is disposed right after export, and the lambdas
        /// capture only byte arrays.
        /// </summary>
        private void RefreshImageSource(byte[] imageData)
        {
            ImageSource = new Func<Stream>(() => new MemoryStream(imageData));

            using (var renderBitmap = SKBitmap.Decode(imageData))
            {
                
                var resizedImageData = ImageUtility.ExportImage(renderBitmap, 250000, SKEncodedImageFormat.Jpeg, 100);
                PreviewImageSource = new Func<Stream>(() => new MemoryStream(resizedImageData));
            }
        }

        public async Task LoadFromFileAsync(string filepath)
		{
			// FileShare.Read lets other programs keep reading the file while it is open here; the
			// stream is closed only after the editor has finished loading from it.
			using (var fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
			    await this.CreateImageEditor(fileStream);
                IsNewOrModified = true;
			}
		}

        /// <summary>
        /// With uses3 set, the image is fetched through the service by FileName. Otherwise it is
        /// downloaded from ImageUrl, and a 404 falls back to the service.
        /// </summary>
        public async Task LoadFromExistingAsync(ProductImage productImage, bool uses3)
		{
            ProductImage = productImage ?? throw new ArgumentNullException(nameof(productImage));

            using (new BusyHold(this))
            {
                try
                {
                    // Clears the headers of the shared static HttpClient, so this affects every
                    // other user of HttpClientHelper.httpClient.
                    HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();

                    if (uses3)
                    {
                        var result = await serviceClient.GetS3Image(ProductImage.FileName);

                        this.CreateImageEditor(result);
                        IsNewOrModified = false;
                    }
                    else
                    {
                        try
                        {
                            var imageData = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(ProductImage.ImageUrl));

                            this.CreateImageEditor(imageData);
                            IsNewOrModified = false;
                        }
                        catch (Exception ex)
                        {
                            // The 404 is detected by comparing the exact exception message text;
                            // any other failure is rethrown to the outer handler.
                            if (ex.Message == "Response status code does not indicate success: 404 (Not Found).")
                            {
                                var result = await serviceClient.GetS3Image(ProductImage.FileName);

                                this.CreateImageEditor(result);
                                // After the fallback, ImageUrl is cleared and the image is flagged
                                // as modified because its bytes no longer come from that URL.
                                ProductImage.ImageUrl = null;
                                IsNewOrModified = true;
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }
                catch (HttpRequestException ex)
                {
                    RaiseErrorOccurredEvent(ex);
                }
            }
        }

        public void LoadFromImageData(byte[] imageData)
        {
            if (imageData == null) throw new ArgumentNullException(nameof(imageData));

            this.CreateImageEditor(imageData);
            IsNewOrModified = true;
        }

        public async Task LoadFromImageDataAsync(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            await this.CreateImageEditor(stream);
            IsNewOrModified = true;
        }

        /// <summary>
        /// Valid only after an image has been loaded or the editor has been created lazily by a
        /// command.
        /// </summary>
        public byte[] ExportAsJpeg(int quality)
        {
            if (_ImageEditor == null)
                throw new InvalidOperationException($"{nameof(this._ImageEditor)} is not set.");

            return _ImageEditor.ExportAsJpeg(quality);
        }

        

        /// <summary>
        /// The owner subscribes to Remove and decides what removal means; this view model only
        /// raises the event.
        /// </summary>
        private void RemoveCommandExecute(object param)
        {
            this.Remove?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Remove;

        /// <summary>
        /// GetImageEditorAsync may download the image first, so a rotation works even if no load
        /// method has been called yet.
        /// </summary>
        private async Task RotateLeftCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                await (await this.GetImageEditorAsync()).RotateLeftAsync();
                IsNewOrModified = true;
                this.Update?.Invoke();
            }
        }

        private async Task RotateRightCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                await (await this.GetImageEditorAsync()).RotateRightAsync();
                IsNewOrModified = true;
                this.Update?.Invoke();
            }
        }

        /// <summary>
        /// Temp files live under RootPath + "/auction/temp_images", which is shared by every
        /// instance.
        /// </summary>
        public static string GetTempImagesPath(IAppstate appstate)
        {
            return appstate.RootPath + "/auction/temp_images";
        }

        /// <summary>
        /// Writes the image as a PNG temp file, starts the configured editor on it and waits for
        /// the file to change, a watcher error or the editor to exit, whichever comes first. It
        /// then reloads the file.
        /// </summary>
        private async Task EditUsingExternalEditorCommandExecuteAsync()
        {
            var imageEditor = await GetImageEditorAsync();

            string tempPath = GetTempImagesPath(appstate);
            

            using (var tempFile = new TemporaryFile(true, true, "png", tempPath))
            {
                var filepath = tempFile.FullPath;

                var data = imageEditor.ExportAsPng();
                File.WriteAllBytes(tempFile.FullPath, data);

                var tcs = new TaskCompletionSource<object>();

                // The watcher is filtered to this one file, so edits to other temp images do not
                // complete the wait.
                using (var watcher = new FileSystemWatcher
                {
                    Path = Path.GetDirectoryName(filepath),
                    Filter = Path.GetFileName(filepath)
                })
                {
                    watcher.EnableRaisingEvents = true;
                    // TrySetResult tolerates several signals, because a save can raise Changed
                    // more than once and the process can also exit.
                    watcher.Changed += (sender, e) => { tcs.TrySetResult(null); };
                    watcher.Error += (sender, e) => { tcs.TrySetResult(null); };

                    // ImageEditorCommand is a template in which "$filepath" is replaced by the
                    // temp path; if no template is set, the file path itself is started.
                    string command = (appstate.ImageEditorCommand?.Replace("$filepath", filepath) ?? filepath);

                    try
                    {
                        // Splitting with an empty separator array splits on whitespace. The first
                        // token is the program, and the rest, with every occurrence of that token
                        // removed and trimmed, is the arguments; "ed.exe /x a.png" gives cmd
                        // "ed.exe" and args "/x a.png".
                        string cmd = command.Split(new char[0], StringSplitOptions.RemoveEmptyEntries)?.FirstOrDefault() ?? string.Empty;
                        string args = string.Empty;

                        if (cmd.Length > 0)
                        {
                            args = command.Replace(cmd, "").Trim();
                        }

                        if (string.IsNullOrWhiteSpace(args))
                        {
                            var process = Process.Start(command);
                            if (process != null)
                            {
                                process.EnableRaisingEvents = true;
                                process.Exited += (sender, e) => { tcs.TrySetResult(null); };
                            }
                        }
                        else
                        {
                            var process = Process.Start(cmd, args);
                            if (process != null)
                            {
                                process.EnableRaisingEvents = true;
                                process.Exited += (sender, e) => { tcs.TrySetResult(null); };
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any start failure is rethrown with the full command text so it can be
                        // diagnosed.
                        throw new Exception("Could not run image editor using the following command: '" + command + "'", ex);
                    }

                    await tcs.Task;

                    // Each failed read increments loadAttempts and doubles the delay: 100, 200,
                    // 400, 800 and 1600 ms. After six reads the sixth failure finds loadAttempts
                    // at 6 and gives up silently.
                    var loadAttempts = 0;
                    async Task ReadLocalFileAsync(int retryDelayMs)
                    {
                        async Task Retry()
                        {
                            loadAttempts++;
                            if (loadAttempts > 5)
                                return;
                            await Task.Delay(retryDelayMs);
                            await ReadLocalFileAsync(retryDelayMs * 2); // try again after a slightly longer delay
                        }

                        if (!File.Exists(filepath))
                        {
                            await Retry();
                            return;
                        }

                        try
                        {
                            using (var fileStream = new FileStream(filepath, FileMode.Open))
                            {
                                await this.CreateImageEditor(fileStream);
                                IsNewOrModified = true;
                                Update?.Invoke();
                            }
                        }
                        catch (IOException ex) when (ex.Message.StartsWith("The process cannot access the file") && ex.Message.Contains("because it is being used by another process"))
                        {
                            await Retry();
                        }
                    }

                    await ReadLocalFileAsync(100);
                }
            }
        }

        /// <summary>
        /// After Dispose, a later command would rebuild the editor by downloading the image again.
        /// </summary>
        public void Dispose()
        {
            if (_ImageEditor != null)
            {
                _ImageEditor.Dispose();
                _ImageEditor = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
