/*
 * Defines the MarketplaceTypes enum, the attributes that tag its members, and the extension
 * methods that read them back. Each member carries a Display label and may carry a sort order and
 * flags such as ShippingTemplateEnabled, FullyImplemented, IsAuctionType, RunAsNIMService and
 * InterfaceImplementation; every flag reader finds the member through GetAttribute and answers
 * false when the flag is absent. MarketplaceTypesExtensionMethods adds label matching, Amazon
 * marketplace ID lookups in both directions, the Amazon member list and fixed listing-history
 * names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace MivoTec.Common
{
    public static class MarketplaceTypesExtensionMethods
    {
        /// <summary>
        /// Case-insensitive substring test against DisplayName(), not the member name: AmazonUK
        /// with "amazon" compares "amazon uk" with "amazon", so the result is true. Members whose
        /// label is "" match only an empty value, and a null value throws when ToLower is called on
        /// it.
        /// </summary>
        public static bool Contains(this MarketplaceTypes type, string value)
        {
            return (((((Enum)type).DisplayName()).ToLower().Contains(value.ToLower())));
        }
        
        /// <summary>
        /// Only AmazonUS, UK, CA, DE, ES and IT have an ID here; any other member throws
        /// NotImplementedException. That includes AmazonFR and AmazonMX, even though GetMarketplace
        /// accepts IDs for those two.
        /// </summary>
        public static string AmazonMarketplaceID(this MarketplaceTypes type)
        {
            switch (type)
            {                
                case MarketplaceTypes.AmazonUS: return "ATVPDKIKX0DER";
                case MarketplaceTypes.AmazonUK: return "A1F83G8C2ARO7P";
                case MarketplaceTypes.AmazonCA: return "A2EUQ1WTGCTBG2";
                case MarketplaceTypes.AmazonDE: return "A1PA6795UKMFR9";
                case MarketplaceTypes.AmazonES: return "A1RKKUPIHCS9HS";
                case MarketplaceTypes.AmazonIT: return "APJ6JRA9NG5V4";
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the ID string, covering eight Amazon members. Any other
        /// string, null included, reaches the default case and throws NotImplementedException with
        /// the ID in its message.
        /// </summary>
        public static MarketplaceTypes GetMarketplace(string marketplaceID)
        {
            switch (marketplaceID)
            {
                case "ATVPDKIKX0DER": return MarketplaceTypes.AmazonUS;
                case "A2EUQ1WTGCTBG2": return MarketplaceTypes.AmazonCA;
                case "A1AM78C64UM0Y8": return MarketplaceTypes.AmazonMX;
                case "A1F83G8C2ARO7P": return MarketplaceTypes.AmazonUK;
                case "A1PA6795UKMFR9": return MarketplaceTypes.AmazonDE;
                case "A13V1IB3VIYZZH": return MarketplaceTypes.AmazonFR;
                case "A1RKKUPIHCS9HS": return MarketplaceTypes.AmazonES;
                case "APJ6JRA9NG5V4": return MarketplaceTypes.AmazonIT;
                default: throw new NotImplementedException("Unrecongnized marketplaceID: " + marketplaceID);


            }
        }
        /// <summary>
        /// Builds a new list on every call, so a caller may change it freely. It includes AmazonFR,
        /// AmazonMX, AmazonJP and AmazonCN, for which AmazonMarketplaceID throws, so mapping every
        /// entry through that method fails.
        /// </summary>
        public static List<MarketplaceTypes> GetAmazonMarketTypes()
        {
            return new List<MarketplaceTypes>() {
                MarketplaceTypes.AmazonUS,
                MarketplaceTypes.AmazonCA,
                MarketplaceTypes.AmazonCN,
                MarketplaceTypes.AmazonDE,
                MarketplaceTypes.AmazonFR,
                MarketplaceTypes.AmazonES,
                MarketplaceTypes.AmazonIT,
                MarketplaceTypes.AmazonUK,
                MarketplaceTypes.AmazonCN,
                MarketplaceTypes.AmazonJP,
                MarketplaceTypes.AmazonMX                
            };
        }

        /// <summary>
        /// Uses fixed strings rather than Display labels: AmazonUS gives "Amazon" and AbeBooks
        /// gives "Abe". Members without a case, such as eBayAuction, ShopifyAuctions, Rakuten, Etsy
        /// or NotSet, give "Unknown". The eBay aliases share eBay's value and so give "eBay".
        /// </summary>
        public static string ToMarketplaceName_ForListingHistory(this MarketplaceTypes marketplaceTypeID)
        {
            switch (marketplaceTypeID)
            {
                case MarketplaceTypes.AmazonUS:
                    return "Amazon";
                case MarketplaceTypes.AmazonUK:
                    return "Amazon UK";
                case MarketplaceTypes.AmazonDE:
                    return "Amazon DE";
                case MarketplaceTypes.AmazonFR:
                    return "Amazon FR";
                case MarketplaceTypes.AmazonES:
                    return "Amazon ES";
                case MarketplaceTypes.AmazonIT:
                    return "Amazon IT";
                case MarketplaceTypes.AmazonCA:
                    return "Amazon CA";
                case MarketplaceTypes.AmazonMX:
                    return "Amazon MX";
                case MarketplaceTypes.eBay:
                    return "eBay";
                case MarketplaceTypes.Half:
                    return "Half";
                case MarketplaceTypes.Alibris:
                    return "Alibris";
                case MarketplaceTypes.AbeBooks:
                    return "Abe";
                case MarketplaceTypes.Magento:
                    return "Magento";
                case MarketplaceTypes.Chrislands:
                    return "Chrislands";
                case MarketplaceTypes.GoodwillBooks:
                    return "GoodwillBooks";
                case MarketplaceTypes.eCampus:
                    return "eCampus";
                case MarketplaceTypes.Biblio:
                    return "Biblio";
                case MarketplaceTypes.Valore:
                    return "Valore";
                case MarketplaceTypes.Walmart:
                    return "Walmart";
                case MarketplaceTypes.Shopify:
                    return "Shopify";
                default:
                    return "Unknown";
            }
        }
    }

    /// <summary>
    /// Sort key read by DisplayOrder(); a member without it sorts as 1000.
    /// </summary>
    public class DisplayOrderAttribute : Attribute
    {
        public readonly int DisplayOrder;

        public DisplayOrderAttribute(int displayOrder)
        {
            this.DisplayOrder = displayOrder;
        }
    }

    /// <summary>
    /// Read by ShippingTemplateEnabled(); a member without this attribute reads as false, the same
    /// as one marked [ShippingTemplateEnabled(false)].
    /// </summary>
    public class ShippingTemplateEnabledAttribute : Attribute
    {
        public readonly bool Enabled;

        public ShippingTemplateEnabledAttribute(bool enabled)
        {
            this.Enabled = enabled;
        }
    }

    /// <summary>
    /// Read by FullyImplemented(); leaving it off, as BigCommerce and AmazonJP do, reads as false.
    /// </summary>
    public class FullyImplementedAttribute : Attribute
    {
        public readonly bool Implemented;

        public FullyImplementedAttribute(bool implemented)
        {
            this.Implemented = implemented;
        }
    }

    /// <summary>
    /// Read by IsAuctionType(); if the attribute is absent, the result is false.
    /// </summary>
    public class IsAuctionTypeAttribute : Attribute
    {
        public readonly bool Value;

        public IsAuctionTypeAttribute(bool value)
        {
            this.Value = value;
        }
    }

    /// <summary>
    /// Read by RunAsNIMService(); if the attribute is absent, the result is false.
    /// </summary>
    public class RunAsNIMServiceAttribute : Attribute
    {
        public readonly bool Value;

        public RunAsNIMServiceAttribute(bool value)
        {
            this.Value = value;
        }
    }

    /// <summary>
    /// Has no constructor argument, so Value is always true and only the presence of the attribute
    /// matters to InterfaceImplementation().
    /// </summary>
    public class InterfaceImplementationAttribute : Attribute
    {
        public readonly bool Value;

        public InterfaceImplementationAttribute()
        {
            this.Value = true;
        }
    }

    /// <summary>
    /// Read by DatabaseValue(), which throws when the attribute is missing. No MarketplaceTypes
    /// member carries it, so that call on a MarketplaceTypes value throws.
    /// </summary>
    public class DatabaseValueAttribute : Attribute
    {
        public readonly string Value;

        public DatabaseValueAttribute(string value)
        {
            this.Value = value;
        }
    }

    /// <summary>
    /// Reflection readers for attributes on enum members. The Auction readers reach GetAttribute
    /// through this class's full name, because inside their namespace the short name binds to their
    /// own class.
    /// </summary>
    public static class EnumExtensionMethods
    {
        /// <summary>
        /// Finds the member by its ToString name. A value with no named member, such as a cast
        /// number or a flags combination, has no member and no attributes. When several T are
        /// present, only the first is returned.
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            // Enum.ToString returns one of the names that share a value, so for eBay's value 3 it
            // may return an alias such as eBay_Store. That alias field has no attributes, and
            // every reader then sees none.
            var memInfo = type.GetMember(value.ToString());
            if (memInfo.Length == 0)
            {
                return null;
            }
            // GetCustomAttributes with typeof(T) also returns attributes whose types derive from
            // T.
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            // FirstOrDefault gives null when the member lacks T, and casting null to T stays null,
            // so every caller here checks for null.
            return (T)attributes.FirstOrDefault();
        }

        public static bool ShippingTemplateEnabled(this Enum value)
        {
            var attribute = value.GetAttribute<ShippingTemplateEnabledAttribute>();
            return attribute != null && attribute.Enabled;
        }

        public static bool FullyImplemented(this Enum value)
        {
            var attribute = value.GetAttribute<FullyImplementedAttribute>();
            return attribute != null && attribute.Implemented;
        }

        /// <summary>
        /// Declared on MarketplaceTypes only, unlike the other readers, which take any Enum. It is
        /// true for Rakuten through Taylored (values 26 to 38), the members that carry the
        /// attribute.
        /// </summary>
        public static bool InterfaceImplementation(this MarketplaceTypes value)
        {
            var attribute = value.GetAttribute<InterfaceImplementationAttribute>();
            return attribute != null && attribute.Value;
        }

        /// <summary>
        /// Among MarketplaceTypes, true for ShopGoodWill, eBayAuction, ShopifyAuctions and GWF;
        /// eBay_Classic shares eBayAuction's value.
        /// </summary>
        public static bool IsAuctionType(this Enum value)
        {
            var attribute = value.GetAttribute<IsAuctionTypeAttribute>();
            return attribute != null && attribute.Value;
        }

        /// <summary>
        /// Among MarketplaceTypes, true for GoodwillBooks through Taylored (values 27 to 38);
        /// Rakuten, at 26, lacks the attribute.
        /// </summary>
        public static bool RunAsNIMService(this Enum value)
        {
            var attribute = value.GetAttribute<RunAsNIMServiceAttribute>();
            return attribute != null && attribute.Value;
        }

        /// <summary>
        /// Unlike the flag readers, this treats a missing attribute as an error and throws a plain
        /// Exception instead of returning a default.
        /// </summary>
        public static string DatabaseValue(this Enum value)
        {
            var attribute = value.GetAttribute<DatabaseValueAttribute>();
            if (attribute == null)
            {
                throw new Exception("The DatabaseValueAttribute is not set");
            }
            return attribute?.Value;
        }

        /// <summary>
        /// Returns the Display Name whenever it is non-null, even when it is empty. So
        /// AmazonSellerCentralUS, the test markets, Quickbooks and NotSet all give "" rather than
        /// their member names; only a member with no Name falls back to ToString.
        /// </summary>
        public static string DisplayName(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            if (attribute?.Name != null)
            {
                return attribute.Name;
            }
            return value.ToString();
        }

        public static int DisplayOrder(this Enum value)
        {
            // In MarketplaceTypes only AmazonUS sets an order (1), so an ascending sort puts it
            // first and leaves every other member tied at 1000.
            var attribute = value.GetAttribute<DisplayOrderAttribute>();
            // Members without the attribute share 1000 and land after ordered ones when sorted
            // ascending; a DisplayOrder of 0 sorts first.
            if (attribute != null)
            {
                return attribute.DisplayOrder;
            }
            return 1000;
        }

        /// <summary>
        /// No Display attribute in this file sets ResourceType, so for these enums the result is
        /// typeof(long).
        /// </summary>
        public static Type GetResourceType(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            if (attribute != null && attribute.ResourceType != null)
            {
                return attribute.ResourceType;
            }
            return typeof(long);
        }

        /// <summary>
        /// Returns exactly what DisplayName() returns; each call raises an obsolete warning at
        /// compile time.
        /// </summary>
        [Obsolete("Use DisplayName() instead")]
        public static string ToDisplayName(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            if (attribute?.Name != null)
            {
                return attribute.Name;
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// Values run from 2 to 42, plus NotSet at 1000 and AmazonSellerCentralUS at 9999. No member
    /// has 0 or 1, so casting either number gives a value with no name, label or flags.
    /// </summary>
    [DataContract]
    public enum MarketplaceTypes
    {
        [EnumMember]
        [DisplayOrder(1)]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon US")]
        AmazonUS = 2,
        
        /// <summary>
        /// Its Display Name is empty, so DisplayName() returns "" and Contains matches only an
        /// empty string. It has no flags and no Amazon marketplace ID.
        /// </summary>
        [EnumMember]
        [Display(Name = "")]
        AmazonSellerCentralUS = 9999,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "eBay")]
        eBay = 3,

        /// <summary>
        /// The three test markets have empty labels and no flags, so every flag reader returns
        /// false for them.
        /// </summary>
        [EnumMember]
        [Display(Name = "")]
        BelrifenTestMarketAlpha = 4,

        [EnumMember]
        [Display(Name = "")]
        BelrifenTestMarketBeta = 5,

        [EnumMember]
        [Display(Name = "")]
        BelrifenTestMarketCharlie = 6,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Alibris")]
        Alibris = 7,

        [EnumMember]
        [FullyImplemented(true)]
        [ShippingTemplateEnabled(true)]
        [Display(Name = "Abe Books")]
        AbeBooks = 8,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Half")]
        Half = 9,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon UK")]
        AmazonUK = 10,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon DE")]
        AmazonDE = 11,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon FR")]
        AmazonFR = 12,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon ES")]
        AmazonES = 13,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon IT")]
        AmazonIT = 14,

        [EnumMember]
        [ShippingTemplateEnabled(true)]
        [FullyImplemented(true)]
        [Display(Name = "Amazon CA")]
        AmazonCA = 15,

        /// <summary>
        /// AmazonJP and AmazonCN carry no flags, so ShippingTemplateEnabled() and
        /// FullyImplemented() return false for them.
        /// </summary>
        [EnumMember]
        [Display(Name = "Amazon JP")]
        AmazonJP = 16,

        [EnumMember]
        [Display(Name = "Amazon CN")]
        AmazonCN = 17,

        [EnumMember]
        [Display(Name = "")]
        Quickbooks = 18,

        [EnumMember]
        [Display(Name = "Big Commerce")]
        BigCommerce = 19,

        /// <summary>
        /// Magento, Chrislands and Valore are FullyImplemented but lack ShippingTemplateEnabled,
        /// which therefore reads as false.
        /// </summary>
        [EnumMember]
        [FullyImplemented(true)]
        [Display(Name = "Magento")]
        Magento = 20,

        [EnumMember]
        [FullyImplemented(true)]
        [Display(Name = "Chrislands")]
        Chrislands = 21,

        [EnumMember]
        [FullyImplemented(true)]
        [Display(Name = "Valore")]
        Valore = 22,

        [EnumMember]
        [FullyImplemented(true)]
        [ShippingTemplateEnabled(true)]
        [Display(Name = "Amazon MX")]
        AmazonMX = 23,

        [EnumMember]
        [FullyImplemented(false)]
        [ShippingTemplateEnabled(false)]
        [IsAuctionType(true)]
        [Display(Name = "Shop Good Will")]
        ShopGoodWill = 24,

        [EnumMember]
        [FullyImplemented(false)]
        [ShippingTemplateEnabled(false)]
        [IsAuctionType(true)]
        [Display(Name = "eBay Auctions")]
        eBayAuction = 25,

        /// <summary>
        /// Carries InterfaceImplementation together with FullyImplemented(false), so one flag does
        /// not imply the other.
        /// </summary>
        [EnumMember]
        [ShippingTemplateEnabled(false)]
        [FullyImplemented(false)]
        [InterfaceImplementation]
        [Display(Name = "Rakuten")]
        Rakuten = 26,

        [EnumMember]
        [ShippingTemplateEnabled(false)]
        [FullyImplemented(false)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "GoodwillBooks")]
        GoodwillBooks = 27,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "eCampus")]
        eCampus = 28,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Biblio")]
        Biblio = 29,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Walmart")]
        Walmart = 30,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Shopify")]
        Shopify = 31,

        /// <summary>
        /// Shares the label "Shopify" with Shopify, so DisplayName() cannot tell the two apart;
        /// IsAuctionType() does.
        /// </summary>
        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [IsAuctionType(true)]
        [Display(Name = "Shopify")]
        ShopifyAuctions = 32,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Etsy")]
        Etsy = 33,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Poshmark")]
        Poshmark = 34,
        
        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Thredup")]
        Thredup = 35,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Discogs")]
        Discogs = 36,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Facebook Marketplace")]
        FacebookMarketplace = 37,

        [EnumMember]
        [FullyImplemented(true)]
        [RunAsNIMService(true)]
        [InterfaceImplementation]
        [Display(Name = "Taylored")]
        Taylored = 38,

        /// <summary>
        /// Has no flags or order, so every flag reader gives false and DisplayOrder() gives 1000.
        /// </summary>
        [EnumMember]
        [Display(Name = "Custom1")]
        Custom1 = 39, //Intend to use this marketplace as a USER SPECIFIC marketplace.

        /// <summary>
        /// The label differs from the member name: DisplayName() gives "GoodwillFinds" while
        /// ToString() gives "GWF".
        /// </summary>
        [EnumMember]
        [Display(Name = "GoodwillFinds")]
        [IsAuctionType(true)]
        GWF = 40, //Auctions

        [EnumMember]
        [Display(Name = "Peer2Peer")]
        Peer2Peer = 41,

        [EnumMember]
        [Display(Name = "Thriftly")]
        Thriftly = 42,

        // Other names that callers give the eBay marketplaces.
        eBayDotComLive = eBay,
        /// <summary>
        /// Each alias equals eBay (3). Enum.Parse of any alias yields eBay, and a switch cannot
        /// have a case for an alias alongside a case for eBay.
        /// </summary>
        eBayDotComLive_BinFixed = eBay,
        eBayFixedPrice = eBay,
        eBay_Fixed = eBay,
        eBay_Store = eBay,
        /// <summary>
        /// Unlike the other aliases, this one equals eBayAuction (25), not eBay.
        /// </summary>
        eBay_Classic = eBayAuction,

        /// <summary>
        /// An unset MarketplaceTypes field holds 0, not NotSet, so a test for NotSet must compare
        /// against 1000.
        /// </summary>
        [EnumMember]
        [Display(Name = "")]
        NotSet = 1000
    }
}
