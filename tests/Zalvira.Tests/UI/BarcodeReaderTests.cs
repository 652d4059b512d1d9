/*
 * Tests how BarcodeReader turns buffered scan characters into the barcode it raises. It does this
 * through a small subclass that feeds the protected buffer and then ends the barcode.
 */
using System.Collections.Generic;
using Xunit;
using Zalvira.UI;

namespace Zalvira.Tests.UI
{
    public class BarcodeReaderTests
    {
        private sealed class KeyboardReader : BarcodeReader
        {
            public void Scan(string characters)
            {
                // AppendToBuffer followed by EndBarcode makes one complete scan, and EndBarcode is
                // what raises BarcodeRead.
                AppendToBuffer(characters);
                EndBarcode();
            }
        }

        [Theory]
        [InlineData("ab 12", "ab`12")]                          // spaces become the divider, lower-case rule skipped
        [InlineData("ab12", "a`b`12")]                          // divider after each lower-case letter
        [InlineData("a23456789012345XYZ", "a`23456789012345")]  // 18 characters with lower case: last 3 dropped
        [InlineData("123456789012345678", "123456789012345678")] // 18 characters without lower case: kept
        public void Scan_RaisesProcessedSku(string scanned, string expected)
        {
            var reader = new KeyboardReader();
            var barcodes = new List<string>();
            reader.BarcodeRead += (sender, e) => barcodes.Add(e.Barcode);

            reader.Scan(scanned);

            Assert.Equal(new[] { expected }, barcodes);
        }

        [Fact]
        public void Scan_HandlerSeesRawBuffer_ThenItIsCleared_AndEmptyScanRaisesNothing()
        {
            var reader = new KeyboardReader();
            var rawSeen = new List<string>();
            // The handler reads the buffer during the event, so it sees the raw ab12 rather than
            // the processed a`b`12. Afterwards the buffer is empty, and the empty scan raises no
            // event.
            reader.BarcodeRead += (sender, e) => rawSeen.Add(reader.ReadBuffer());

            reader.Scan("ab12");
            reader.Scan("");

            Assert.Equal(new[] { "ab12" }, rawSeen);
            Assert.Equal("", reader.ReadBuffer());
        }
    }
}
