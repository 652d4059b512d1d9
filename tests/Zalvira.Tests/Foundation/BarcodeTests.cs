/*
 * Checks that item and container barcodes write their IDs behind their own prefix and parse back
 * to equal values, and that the trackable parser picks the kind by prefix. Malformed text, or text
 * of the wrong kind, must fail both IsValid and TryParse.
 */
using Xunit;
using Zalvira.Biz.Barcodes;

namespace Zalvira.Tests.Foundation
{
    public class BarcodeTests
    {
        [Fact]
        public void ItemAndContainerBarcodes_FormatAndParseBack()
        {
            var item = new AuctionItemBarcode(123);
            var container = new AuctionContainerBarcode(4567890);

            Assert.Equal("NS41-000123", item.Value);
            // Item IDs are padded to six digits; the seven-digit container ID is written in full.
            Assert.Equal("NS40-4567890", container.Barcode1D);
            Assert.True(AuctionItemBarcode.TryParse(item.Value, out var parsedItem));
            // Parsing ignores surrounding spaces and letter case.
            Assert.True(AuctionContainerBarcode.TryParse(" ns40-4567890 ", out var parsedContainer));
            Assert.Equal(123, parsedItem.ItemID);
            Assert.Equal(container.Value, parsedContainer.Value);
            Assert.True(parsedItem == item);
            // A container with the same number is not equal to an item.
            Assert.False(parsedItem.Equals(new AuctionContainerBarcode(123)));
        }

        [Fact]
        public void TrackableParse_PicksTheKindByPrefix()
        {
            Assert.True(AuctionTrackableBarcode.TryParse("NS41-000007", out var item));
            Assert.True(AuctionTrackableBarcode.TryParse("NS40-000007", out var container));
            Assert.Equal(7, Assert.IsType<AuctionItemBarcode>(item).ItemID);
            Assert.Equal(7, Assert.IsType<AuctionContainerBarcode>(container).ContainerID);
        }

        /// <summary>
        /// Cases: null, empty, missing digits, a letter, a doubled dash, the container prefix,
        /// another code form, and a number too large for an int.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("NS41-")]
        [InlineData("NS41-12a")]
        [InlineData("NS41--12")]
        [InlineData("NS40-000001")]
        [InlineData("NS05A12-Used")]
        [InlineData("NS41-99999999999")]
        public void InvalidItemBarcodes_AreRefused(string text)
        {
            Assert.False(AuctionItemBarcode.IsValid(text));
            Assert.False(AuctionItemBarcode.TryParse(text, out var barcode));
            // A failed parse leaves the out value null.
            Assert.Null(barcode);
        }
    }
}
