using System.Collections.Generic;
using Xunit;
using Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.Tests.UIAuction
{
    public class ShippingPolicyEffectViewModelTests
    {
        // The stored policy is selected; an unknown one falls back to the first option. The exported
        // effect carries the selected policy's ID.
        [Theory]
        [InlineData(8, 8)]
        [InlineData(99, 7)]
        public void ExportEffect_CarriesTheSelectedPolicy(int storedPolicyID, int exportedPolicyID)
        {
            var policies = new List<ListingBusinessPolicy>
            {
                new ListingBusinessPolicy("Ground", ListingBusinessPolicyType.Shipping) { ListingBusinessPolicyID = 7 },
                new ListingBusinessPolicy("Express", ListingBusinessPolicyType.Shipping) { ListingBusinessPolicyID = 8 },
            };

            var effect = new SetShippingPolicyEffectViewModel(policies, storedPolicyID).ExportEffect();

            Assert.Equal(exportedPolicyID, Assert.IsType<SetShippingPolicyEffect>(effect).ShippingPolicyID);
        }
    }
}
