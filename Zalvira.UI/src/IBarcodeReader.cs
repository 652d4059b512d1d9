/*
 * Barcode source that raises BarcodeRead and offers a buffer that can be read and cleared.
 */
using System;

namespace Zalvira.UI
{
    public interface IBarcodeReader
    {
        event EventHandler<BarcodeEventArgs> BarcodeRead;
        void ClearBuffer();
        string ReadBuffer();
    }
}
