/*
 * Builds the option lists the auction UI offers for marketplaces, category types, delays, start
 * and end times, fulfillment levels, listing durations and shipping methods. Every method is
 * static, the class keeps no state, and each call builds a new list, so callers may change what
 * they get. Duration lists depend on both marketplace and listing action type. The
 * multi-marketplace overload calls the single one for each marketplace and keeps only the options
 * common to all. Start and end times are labelled in local time, but their values are converted to
 * UTC and passed through StripDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.Biz.Common;
using Zalvira.Biz.Core;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Metadata.Biz;
using MivoTec.Common.Auction;
using MivoTec.Common.Enumerators;

namespace Zalvira.UI.Auction.Models
{
    public static class OptionsProvider
    {
        public static List<AuctionTypes> GetEnabledMarketplaces()
        {
            // Starts from every AuctionTypes value, drops NONE and GWF, then sorts by the
            // DisplayOrder extension rather than by declaration order.
            return EnumEx.GetValues<AuctionTypes>().Where(a => a != AuctionTypes.NONE)
                .Where(a => a != AuctionTypes.GWF).OrderBy(a => a.DisplayOrder()).ToList();
        }

        public static List<CategoryType> GetEnabledCategoryTypes(Zalvira.WCF.Auction.Biz.AuctionAccountSettings accountSettings, bool isSgwEnabled, bool isShopifyEnabled, bool isGwfEnabled)
        {
            // A null settings object fails here, before the lazily run filter could reach it in
            // the Ebay case.
            if (accountSettings == null) throw new ArgumentNullException(nameof(accountSettings));

            // The switch keeps or drops each category type: Ebay follows the account's store
            // setting, and SortGeek, Shopify and GoWholesaleFirst follow the matching flags. Any
            // type not named in the switch is kept, so a new enum member shows up as enabled
            // without any flag.
            return EnumEx.GetValues<CategoryType>().Where(a =>
                    {
                        switch (a)
                        {
                            case CategoryType.None:
                            // The account's own trees are not marketplaces: the Neatoscan category follows the eBay one.
                            case CategoryType.Neatoscan:
                            case CategoryType.NeatoscanCache:
                                return false;
                            case CategoryType.Ebay:
                                return accountSettings.Category_EnableEbayStore;
                            case CategoryType.SortGeek:
                                return isSgwEnabled;
                            case CategoryType.Shopify:
                                return isShopifyEnabled;
                            case CategoryType.GoWholesaleFirst:
                                return isGwfEnabled;
                            default:
                                return true;
                        }
                    })
                .OrderBy(a => a.DisplayOrder())
                .ToList();
        }

        public static List<KeyValueOption<decimal>> GetDelayOptions()
        {
            // The first two entries are written out to get the "None" and singular labels. The
            // loop adds 2 through 90, giving 91 options whose value equals the day count.
            var options = new List<KeyValueOption<decimal>>
            {
                new KeyValueOption<decimal>("None", 0),
                new KeyValueOption<decimal>("1 Day", 1),
            };

            for (int i = 2; i <= 90; i++)
            {
                options.Add(new KeyValueOption<decimal>($"{i} Days", i));
            }

            return options;
        }

        public static List<KeyValueOption<DateTime?>> GetEndTimeOptions()
        {
            // The leading entry with an empty label and a null value lets the user pick no time.
            var options = new List<KeyValueOption<DateTime?>>
            {
                new KeyValueOption<DateTime?>(string.Empty, null),
            };

            // 96 slots of 15 minutes cover 24 hours. For example, i = 5 gives 75 minutes after the
            // StripTime value, and the label is that local time in the current culture's short
            // format.
            for (int i = 0; i < 96; i++)
            {
                DateTime date = DateTime.Now.StripTime().AddMinutes(i * 15);
                string dateString = date.ToShortTimeString();
                // The label stays local while the value is converted to UTC and passed through
                // StripDate, so the stored time can differ from the label by the machine's UTC
                // offset.
                options.Add(new KeyValueOption<DateTime?>(dateString, date.ToUniversalTime().StripDate()));
            }

            return options;
        }

        public static List<KeyValueOption<DateTime?>> GetStartTimeOptions()
        {
            var options = new List<KeyValueOption<DateTime?>>
            {
                new KeyValueOption<DateTime?>(string.Empty, null),
            };

            // Hourly steps give 24 slots; for example, i = 13 is 13 hours after the StripTime
            // value. Labels and values are built as in GetEndTimeOptions.
            for (int i = 0; i < 24; i++)
            {
                DateTime date = DateTime.Now.StripTime().AddHours(i);
                string dateString = date.ToShortTimeString();
                options.Add(new KeyValueOption<DateTime?>(dateString, date.ToUniversalTime().StripDate()));
            }

            return options;
        }

        public static IReadOnlyList<FulfillmentLevels> GetFulfillmentLevels(AuctionTypes auctionType)
        {
            // All five listed marketplaces share the full FulfillmentLevels set, ordered by
            // DisplayName. Any other AuctionTypes value throws ArgumentException.
            switch (auctionType)
            {
                case AuctionTypes.NONE:
                case AuctionTypes.eB:
                case AuctionTypes.AH:
                case AuctionTypes.Shopify:
                case AuctionTypes.GWF:
                    return EnumEx.GetValues<FulfillmentLevels>().OrderBy(i => i.DisplayName()).ToList();
                    
                default:
                    throw new ArgumentException(string.Format("The {0} is not implemented", auctionType));
            }           
        }

        private static List<KeyValueOption<decimal>> GetDurationOptions_Auction(AuctionTypes marketplace)
        {
            List<KeyValueOption<decimal>> durationList;
            // eBay auctions get only 3, 5, 7 and 10 days. Every other marketplace gets 0 through
            // 15 in one-day steps, which is 16 entries.
            if (marketplace == AuctionTypes.eB)
            {
                durationList = new List<KeyValueOption<decimal>>
                {
                    new KeyValueOption<decimal>("3 Days", 3),
                    new KeyValueOption<decimal>("5 Days", 5),
                    new KeyValueOption<decimal>("7 Days", 7),
                    new KeyValueOption<decimal>("10 Days", 10),
                };
            }
            else
            {
                durationList = new List<KeyValueOption<decimal>>
                {
                    new KeyValueOption<decimal>("0 Days", 0.0m),
                    new KeyValueOption<decimal>("1 Day", 1),
                    new KeyValueOption<decimal>("2 Days", 2),
                    new KeyValueOption<decimal>("3 Days", 3),
                    new KeyValueOption<decimal>("4 Days", 4),
                    new KeyValueOption<decimal>("5 Days", 5),
                    new KeyValueOption<decimal>("6 Days", 6),
                    new KeyValueOption<decimal>("7 Days", 7),
                    new KeyValueOption<decimal>("8 Days", 8),
                    new KeyValueOption<decimal>("9 Days", 9),
                    new KeyValueOption<decimal>("10 Days", 10),
                    new KeyValueOption<decimal>("11 Days", 11),
                    new KeyValueOption<decimal>("12 Days", 12),
                    new KeyValueOption<decimal>("13 Days", 13),
                    new KeyValueOption<decimal>("14 Days", 14),
                    new KeyValueOption<decimal>("15 Days", 15),
                };
            }
            return durationList;
        }

        public static List<KeyValueOption<decimal>> GetDurationOptions(IEnumerable<AuctionTypes> marketplaces, ListingProfileActionType? actionType)
        {
            // Aggregate without a seed throws on an empty sequence, so an empty marketplace list
            // returns an empty result here instead. A null sequence still throws from Any.
            if (!marketplaces.Any()) return new List<KeyValueOption<decimal>>();
            // The running result is intersected with each marketplace's list in turn, and
            // DecimalKeyValueOptionComparer decides which options match. The result keeps the
            // first list's order and drops duplicates. With one marketplace, that list comes back
            // as is. Any marketplace and action pair that the single overload rejects makes the
            // whole call throw.
            return marketplaces.Select(m => GetDurationOptions(m, actionType).AsEnumerable()).Aggregate((a, b) => a.Intersect(b, new DecimalKeyValueOptionComparer())).ToList();
        }

        public static List<KeyValueOption<decimal>> GetDurationOptions(AuctionTypes marketplace, ListingProfileActionType? actionType)
        {
            // A null action type yields an empty list rather than an error, so the
            // multi-marketplace overload also returns empty for null.
            if (actionType != null)
            {
                switch (actionType)
                {
                    case ListingProfileActionType.Auction:
                        return GetDurationOptions_Auction(marketplace);

                    case ListingProfileActionType.FixedPrice:
                        // For fixed price, eB and GWF share one list, AH adds short 1 to 14 day
                        // options, and Shopify has its own list. Good Til Canceled carries 36500
                        // in the first three lists and 0 for Shopify.
                        switch (marketplace)
                        {
                            case AuctionTypes.eB:
                            case AuctionTypes.GWF:
                                return new List<KeyValueOption<decimal>>
                                {
                                    new KeyValueOption<decimal>("Good Til Canceled", 36500),
                                    new KeyValueOption<decimal>("30 Days", 30),
                                    new KeyValueOption<decimal>("45 Days", 45),
                                    new KeyValueOption<decimal>("60 Days", 60),
                                    new KeyValueOption<decimal>("90 Days", 90),
                                    new KeyValueOption<decimal>("120 Days", 120),
                                    new KeyValueOption<decimal>("180 Days", 180)
                                };
                            case AuctionTypes.AH:
                                return new List<KeyValueOption<decimal>>
                                {
                                    new KeyValueOption<decimal>("Good Til Canceled", 36500),
                                    new KeyValueOption<decimal>("1 Day", 1),
                                    new KeyValueOption<decimal>("2 Days", 2),
                                    new KeyValueOption<decimal>("3 Days", 3),
                                    new KeyValueOption<decimal>("4 Days", 4),
                                    new KeyValueOption<decimal>("5 Days", 5),
                                    new KeyValueOption<decimal>("6 Days", 6),
                                    new KeyValueOption<decimal>("7 Days", 7),
                                    new KeyValueOption<decimal>("14 Days", 14),
                                    new KeyValueOption<decimal>("30 Days", 30),
                                    new KeyValueOption<decimal>("45 Days", 45),
                                    new KeyValueOption<decimal>("60 Days", 60),
                                    new KeyValueOption<decimal>("90 Days", 90),
                                    new KeyValueOption<decimal>("120 Days", 120),
                                    new KeyValueOption<decimal>("180 Days", 180)
                                };
                            case AuctionTypes.Shopify:
                                return new List<KeyValueOption<decimal>>
                                {
                                    new KeyValueOption<decimal>("Good Til Canceled", 0),
                                    new KeyValueOption<decimal>("30 Days", 30),
                                    new KeyValueOption<decimal>("60 Days", 60),
                                    new KeyValueOption<decimal>("90 Days", 90),
                                    new KeyValueOption<decimal>("120 Days", 120),
                                    new KeyValueOption<decimal>("180 Days", 180),
                                };
                            default:
                                break;
                        }
                        break;

                    default:
                        break;
                }

                // Reached for a fixed-price call on a marketplace without a list, such as NONE, or
                // for any action type not handled above.
                throw new Exception("Could not get DurationOptions");
            }

            return new List<KeyValueOption<decimal>>();
        }

		public static List<KeyValueOption<int>> GetShippingOptions(AuctionTypes marketplace)
		{
			// The values are the ShippingMethods enum members cast to int, listed in this fixed
			// order.
			return new List<KeyValueOption<int>>
			{
				new KeyValueOption<int>("Pickup Only", (int)ShippingMethods.PickupOnly),
				new KeyValueOption<int>("FedEx", (int)ShippingMethods.FedEx),
				new KeyValueOption<int>("UPS", (int)ShippingMethods.UPS),
				new KeyValueOption<int>("USPS", (int)ShippingMethods.USPS)
			};
		}
	}
}
