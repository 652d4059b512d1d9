/*
 * Base for view models that react to barcode scans. Subclasses supply the BarcodeRead handler, and
 * the page calls OnPageAppear and OnPageDissapear to attach and detach it.
 */
using System;


using Zalvira.UI;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;

namespace Zalvira.App.Mobile.ViewModels
{
	public abstract class ViewModelBase_BarcodeReader : ViewModelBase
	{
		public readonly IBarcodeReader barcodeReader;
		protected abstract void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e);

		public ViewModelBase_BarcodeReader(IBarcodeReader barcodeReader)
		{
			this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
			// Only this constructor clears the reader's buffer when the view model is created.
			this.barcodeReader.ClearBuffer();
		}

		public ViewModelBase_BarcodeReader(IBarcodeReader barcodeReader, IPresentationService presentationService) : base(presentationService)
		{
			this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
		}

		public ViewModelBase_BarcodeReader(IBarcodeReader barcodeReader, IPresentationService presentationService, ISettings settings, IAuctionServiceClient serviceClient) : base(presentationService, settings, serviceClient)
		{
			this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
		}

		public void OnPageAppear()
		{
			barcodeReader.ClearBuffer();
			// The handler is removed before it is added, so repeated appear calls still leave only
			// one subscription.
			barcodeReader.BarcodeRead -= BarcodeReader_BarcodeRead;
			barcodeReader.BarcodeRead += BarcodeReader_BarcodeRead;
		}

		public void OnPageDissapear()
		{
			// The buffer is cleared on both appear and disappear.
			barcodeReader.ClearBuffer();
			barcodeReader.BarcodeRead -= BarcodeReader_BarcodeRead;
		}
	}
}
