/*
 * Carries the barcode string raised by BarcodeReader; the constructor throws on null.
 */
using System;
namespace Zalvira.UI
{
    public class BarcodeEventArgs : EventArgs
    {
        public BarcodeEventArgs(string barcode)
        {
            Barcode = barcode ?? throw new ArgumentNullException(nameof(barcode));
        }

        public string Barcode { get; }
    }
}
