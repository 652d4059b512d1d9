/*
 * Tests listing-profile rules through Biz calls. Profile builds a one-action eBay profile (action
 * ID 3) with two floors and four effects. The theory runs UpdateListing on a listing carrying that
 * action ID and auction type. The JSON test round-trips a product that holds the profile. The last
 * test compiles inherited category settings for two sibling categories.
 */
using System.Collections.Generic;
using System.Linq;
using MivoTec.Common.Auction;
using Newtonsoft.Json;
using Xunit;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.Tests.Auction
{
    public class ListingRuleTests
    {
        private static ListingProfile Profile(ListingProfileActionType actionType)
        {
            var action = new ListingProfileAction(actionType, AuctionTypes.Ebay) { ListingProfileActionID = 3, StartPriceFloor = 9, BuyItNowFloor = 7 };
            // The effects are listed ceiling first and price second, so list order is not run
            // order; the JSON test relies on this list order when it reads effects[1] as the price
            // effect.
            action.Effects.AddRange(new ListingProfileActionEffect[]
            {
                new SetCeilingEffect(PriceType.StartPrice, 8), new SetPriceEffect(PriceType.StartPrice, 10),
                new SetBuyItNowEffect(6), new SetDurationEffect(5)
            });
            var profile = new ListingProfile();
            profile.Actions.Add(action);
            return profile;
        }

        // Effects run by execution order (price 10, ceiling 8), then the action's floors lift start
        // and buy-it-now, and buy-it-now is never below the start. Fixed price drops the start price;
        // a manual review skips the effects and keeps only the floors.
        [Theory]
        [InlineData(ListingProfileActionType.Auction, ListingProfileAdvanceMethod.None, 9, 9, 5)]
        [InlineData(ListingProfileActionType.FixedPrice, ListingProfileAdvanceMethod.None, 0, 7, 5)]
        [InlineData(ListingProfileActionType.Auction, ListingProfileAdvanceMethod.NextStep, 9, 0, 7)]
        public void UpdateListing_AppliesEffectsThenFloors(ListingProfileActionType actionType, ListingProfileAdvanceMethod advance, decimal start, decimal buyItNow, decimal duration)
        {
            var product = new Product();
            product.SchedulingProfile = (SchedulingProfile)null;
            // Start price 1 is below every expected start, so each expected start comes from an
            // effect, the start floor of 9 or the fixed-price drop, never from this value.
            var listing = new Listing(ListingStatus.Created) { AuctionType = AuctionTypes.Ebay, ListingProfileActionID = 3, HasProfileActionExecuted = false, StartPrice = 1, Product = product };

            // First row traced: price 10, then ceiling 8, then start floor 9 gives 9; buy-it-now 6
            // rises to its floor 7 and then to the start, 9; duration 5. In the fixed-price row
            // the start is 0, so buy-it-now stays 7. In the NextStep row the expected buy-it-now
            // of 0 shows that the floor does not lift a buy-it-now that no effect set.
            Profile(actionType).UpdateListing(listing, advance);

            Assert.Equal((start, buyItNow, duration), (listing.StartPrice, listing.BuyItNowPrice, listing.RequestedDuration));
            Assert.Equal(ListingStatus.WaitingToBeListed, listing.ListingStatus);
            Assert.True(listing.HasProfileActionExecuted);
        }

        [Fact]
        public void ProductNavigation_RoundTripsThroughJson()
        {
            var product = new Product { Title = "Lamp", Items = new List<Item>(), ListingProfile = Profile(ListingProfileActionType.Auction) };
            var item = new Item(41) { Product = product };

            // Passing true clears each item's link back to its product, which would otherwise lead
            // from the item back into the product during serialization; the next assert sees this
            // on the item made above.
            Product.PrepareProductNavObjProperties(product, true);
            Assert.Null(item.Product);
            var sent = JsonConvert.DeserializeObject<Product>(JsonConvert.SerializeObject(product));
            // The one-argument call relinks the deserialized items, so the item's Product is the
            // deserialized product instance itself.
            var received = Product.PrepareProductNavObjProperties(sent);

            Assert.Same(received, received.Items.Value.Single().Product);
            Assert.Equal(41, received.Items.Value.Single().ItemID);
            var effects = received.ListingProfile.Value.Actions.Single().Effects;
            // Effects keep their concrete types and their order through JSON, not just the base
            // type.
            Assert.Equal(new[] { typeof(SetCeilingEffect), typeof(SetPriceEffect), typeof(SetBuyItNowEffect), typeof(SetDurationEffect) }, effects.Select(e => e.GetType()));
            Assert.Equal(10, ((SetPriceEffect)effects[1]).Amount);
        }

        // Sibling categories compiled in turn against one settings list each get the grandparent's
        // attribute once, and the settings in the list keep their own attributes.
        [Fact]
        public void CompileIncludeInheritedData_InheritsOnceAndLeavesTheSettingsAsTheyWere()
        {
            var parent = new Zalvira.WCF.Metadata.Biz.Category { CategoryID = 2, Parent = new Zalvira.WCF.Metadata.Biz.Category { CategoryID = 1 } };
            var settings = new List<CategorySetting> { new CategorySetting(1, 1, "Clothing"), new CategorySetting(2, 2, "Clothing/Jeans") };
            settings[0].CustomAttributes.Value.Add(new CustomAttribute(5, "Brand", null, false, false, false, false, null));

            // The pass for category 4 would see Brand twice if the pass for category 3 had written
            // the inherited attribute into a setting of the shared list.
            foreach (int id in new[] { 3, 4 })
            {
                var compiled = CategorySetting.CompileIncludeInheritedData(null, new Zalvira.WCF.Metadata.Biz.Category { CategoryID = id, Parent = parent }, settings);
                Assert.Equal(new[] { "Brand" }, compiled.CustomAttributes.Value.Select(a => a.Name));
            }
            Assert.Equal((1, 0), (settings[0].CustomAttributes.Value.Count, settings[1].CustomAttributes.Value.Count));
        }
    }
}
