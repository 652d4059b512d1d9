using System;
using System.Linq;
using System.Text;
namespace Zalvira.UI
{
    /// <summary>
    /// Reads barcodes from barcode scanners, buffering characters until the end of the barcode is signalled.
    /// </summary>
    public abstract class BarcodeReader : IBarcodeReader
    {
        public event EventHandler<BarcodeEventArgs> BarcodeRead;
        public bool HasSubscribers
        {
            get
            {
                var handlers = BarcodeRead;

                // Copies the delegate first so a concurrent unsubscribe cannot null it between the
                // check and the call.
                return handlers != null && handlers.GetInvocationList().Length > 0;
            }
        }
        private readonly StringBuilder buffer = new StringBuilder();

        /// <summary>
        /// Appends the supplied characters to the buffer.
        /// </summary>
        protected void AppendToBuffer(string key)
        {
            buffer.Append(key);
        }

        /// <summary>
        /// Signifies the end of a barcode read, and raises the event with the accumulated data so far.
        /// </summary>
        protected void EndBarcode()
        {
            // Handlers receive the processed SKU, not the raw buffered characters.
            var sku = ProcessLowercaseSku(buffer.ToString());

            if (string.IsNullOrEmpty(sku))
                return;

            BarcodeRead?.Invoke(this, new BarcodeEventArgs(sku));

            // The buffer is cleared only after the event is raised, so handlers can still read the
            // raw characters through ReadBuffer.
            buffer.Clear();
        }

        /// <summary>
        /// Restores the SKU/UPC divider: spaces are replaced by the divider, otherwise the divider
        /// follows each lower-case letter. An 18 character SKU containing lower-case letters has its
        /// last three characters dropped.
        /// </summary>
        /// <param name="sku">SKU scanned in by the user</param>
        private string ProcessLowercaseSku(string sku)
        {
            if(string.IsNullOrEmpty(sku))
                return string.Empty;

            // Once a space is present, spaces become the divider and the lower-case rule below is
            // skipped.
            if (sku.Contains(" "))
                return sku.Replace(" ", "`");

            var result = new StringBuilder();

            // Example: an 18-character input containing a lower-case letter keeps its first 15
            // characters, and then "ab12" becomes "a`b`12".
            var skus = (sku.Length == 18 && sku.Any(char.IsLower)) ? sku.Substring(0, sku.Length - 3).ToCharArray() : sku.ToCharArray();

            for (int i = 0; i < skus.Length; i++)
            {
                if (char.IsLower(skus[i]))
                    result.Append($"{skus[i]}`");
                else
                    result.Append(skus[i]);
            }

            return result.ToString();
        }

        /// <summary>
        /// Clears the buffer.
        /// </summary>
        public void ClearBuffer()
        {
            buffer.Clear();
        }

        /// <summary>
        /// Returns the entire contents of the buffer as a string.
        /// </summary>
        public string ReadBuffer()
        {
            return buffer.ToString();
        }
    }
}
