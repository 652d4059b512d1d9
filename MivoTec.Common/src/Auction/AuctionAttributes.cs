/*
 * Defines attributes that tag AuctionTypes members with a payment extension in days and with a
 * MarketplaceTypes value, plus extension methods that read them back. Each reader fetches its
 * attribute through the shared GetAttribute helper and falls back to a default when the member
 * lacks it.
 */
using System;

namespace MivoTec.Common.Auction
{
    public class PaymentExtensionAttribute : Attribute
    {
        public readonly int Days;

        public PaymentExtensionAttribute(int days)
        {
            this.Days = days;
        }
    }

    public class MarketplaceTypeAttribute : Attribute
    {
        public readonly MarketplaceTypes MarketplaceType;

        public MarketplaceTypeAttribute(MarketplaceTypes type)
        {
            this.MarketplaceType = type;
        }
    }

    public class AuctionTypeAttribute : Attribute
    {
        public readonly AuctionTypes AuctionType;

        public AuctionTypeAttribute(AuctionTypes type)
        {
            this.AuctionType = type;
        }
    }

    public static class EnumExtensionMethods
    {
        public static int PaymentExtension(this AuctionTypes value)
        {
            // Called by full name because inside this namespace EnumExtensionMethods means this
            // class, which has no GetAttribute.
            var attribute = MivoTec.Common.EnumExtensionMethods.GetAttribute<PaymentExtensionAttribute>(value);
            if (attribute != null)
            {
                return attribute.Days;
            }
            // A member without the attribute gets no extension, so the result is 0 days.
            return 0;
        }

        public static MarketplaceTypes MarketplaceType(this AuctionTypes value)
        {
            var attribute = MivoTec.Common.EnumExtensionMethods.GetAttribute<MarketplaceTypeAttribute>(value);
            if (attribute != null)
            {
                return attribute.MarketplaceType;
            }
            // default(MarketplaceTypes) is 0, which no MarketplaceTypes member uses, so a missing
            // attribute gives an unnamed value, whose DisplayName is its number.
            return default(MarketplaceTypes);
        }
    }
}
