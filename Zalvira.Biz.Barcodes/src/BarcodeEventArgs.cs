/*
 * Delegate signature for handlers notified when a barcode is read.
 */
namespace Zalvira.Biz.Barcodes
{
    public delegate void BarcodeReadEventHandler(object sender, BarcodeEventArgs e);
}
