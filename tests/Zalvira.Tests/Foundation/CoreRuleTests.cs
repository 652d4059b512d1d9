/*
 * Checks three core helpers. The two DisplayOrder extensions in different namespaces must sort
 * package-size tiers alike. Each app module's key must map back to that module. NavigationObject
 * must tell a set value from an unset one.
 */
using System;
using System.Linq;
using MivoTec.Common.Enumerators;
using Xunit;
using Zalvira.Biz.Common;
using Zalvira.WCF.Core;

namespace Zalvira.Tests.Foundation
{
    public class CoreRuleTests
    {
        [Fact]
        public void DisplayOrder_PutsTheTierOrderedZeroFirst_InBothCopies()
        {
            var tiers = Enum.GetValues<PackageSizeTier>();
            // Fully qualified calls pick each of the two same-named extensions, so both are tested
            // rather than whichever one binds.
            Assert.Equal(PackageSizeTier.StandardSmall_6ozAndUnder, tiers.OrderBy(t => MivoTec.Common.Enumerators.EnumExtensionMethods.DisplayOrder(t)).First());
            Assert.Equal(PackageSizeTier.StandardSmall_6ozAndUnder, tiers.OrderBy(t => MivoTec.Common.EnumExtensionMethods.DisplayOrder(t)).First());
        }

        [Fact]
        public void EveryAppModule_HasItsOwnKey_AndAnUnknownKeyGivesUnknown()
        {
            // Because every module must round-trip, no two modules can share a key: a shared key
            // could map back to only one of them.
            foreach (var module in EnumEx.GetValues<AppModuleType>())
                Assert.Equal(module, AppModuleKeyAttribute.GetModuleTypeFromKey(module.GetAppModuleKey()));

            Assert.Equal("auctionsgw", AppModuleKeyAttribute.GetKey(AppModuleType.AuctionSgw));
            Assert.Equal(AppModuleType.Unknown, AppModuleKeyAttribute.GetModuleTypeFromKey("no-such-module"));
        }

        [Fact]
        public void NavigationObject_UnsetValueThrowsUnlessSerializing()
        {
            // An unset object throws on Value unless it was made for serializing, which yields
            // null; GetValue returns the fallback instead of throwing.
            var unset = NavigationObject.CreateNotSet<string>();
            Assert.Throws<InvalidOperationException>(() => unset.Value);
            Assert.Equal("fallback", unset.GetValue("fallback"));
            Assert.Null(NavigationObject.CreateNotSet<string>(serializing: true).Value);

            NavigationObject<string> set = "x";
            Assert.True(set.HasValue);
            Assert.Equal("x", set.GetValue("fallback"));
        }
    }
}
