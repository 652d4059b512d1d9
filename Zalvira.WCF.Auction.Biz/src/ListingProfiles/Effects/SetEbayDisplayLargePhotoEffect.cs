/*
 * Carries a single flag that Execute copies into the listing's EbayDisplayLargePhoto. The flag is
 * written to text with Boolean.ToString and read back with Boolean.Parse.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    [DataContract]
    public class SetEbayDisplayLargePhotoEffect : ListingProfileActionEffect
    {
        public SetEbayDisplayLargePhotoEffect()
            : base()
        { }

        public SetEbayDisplayLargePhotoEffect(Boolean displayLargePhoto)
            : this()
        {
            this.DisplayLargePhoto = displayLargePhoto;
        }

        [DataMember]
        public override ListingProfileActionEffectType Type
        {
            get { return ListingProfileActionEffectType.EbayDisplayLargePhoto; }
        }

        [DataMember]
        public override decimal ExecutionOrder
        {
            get { return 1.0M; }
        }

        /// <summary>
        /// This is an auto-property, so unlike the other members it does not go through
        /// SetProperty.
        /// </summary>
        [DataMember]
        public Boolean DisplayLargePhoto { get; set; }

        public override Listing Execute(Listing listing)
        {
            listing.EbayDisplayLargePhoto = DisplayLargePhoto;

            return listing;
        }

        public override List<String> ToArgs()
        {
            return new List<String> { DisplayLargePhoto.ToString() };
        }

        /// <summary>
        /// Marked new, so it hides a same-named member inherited from the base class when called
        /// through this type.
        /// </summary>
        public new static SetEbayDisplayLargePhotoEffect FromArgs(IList<String> args)
        {
            return new SetEbayDisplayLargePhotoEffect(Boolean.Parse(args[0]));
        }
    }
}
