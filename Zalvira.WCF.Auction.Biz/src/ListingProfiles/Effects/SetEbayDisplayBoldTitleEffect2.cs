/*
 * Carries a single flag that Execute copies into the listing's EbayDisplayBoldTitle. The text form
 * is Boolean.ToString, "True" or "False", which Boolean.Parse reads back regardless of letter
 * case.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetEbayDisplayBoldTitleEffect2 : ListingProfileActionEffect
    {
        public SetEbayDisplayBoldTitleEffect2()
            : base()
        { }

        public SetEbayDisplayBoldTitleEffect2(Boolean displayBoldTitle)
            : this()
        {
            // The flag is assigned through the property so that it goes through SetProperty.
            this.DisplayBoldTitle = displayBoldTitle;
        }

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.EbayDisplayBoldTitle; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 1.0M; }
        }

        private Boolean _DisplayBoldTitle;
        [DataMember]
        public Boolean DisplayBoldTitle
        {
            get
            {
                return _DisplayBoldTitle;
            }
            set
            {
                SetProperty(ref _DisplayBoldTitle, value);
            }
        }

        public override Listing Execute(Listing listing)
        {
            listing.EbayDisplayBoldTitle = DisplayBoldTitle;

            return listing;
        }

        public override List<String> ToArgs()
        {
            return new List<String> { DisplayBoldTitle.ToString() };
        }

        public static SetEbayDisplayBoldTitleEffect2 FromArgs(IList<String> args)
        {
            // Text other than a boolean word makes Boolean.Parse throw a FormatException.
            return new SetEbayDisplayBoldTitleEffect2(Boolean.Parse(args[0]));
        }
    }

}
