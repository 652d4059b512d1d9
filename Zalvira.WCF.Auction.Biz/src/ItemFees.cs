/*
 * Holds the fee amounts and a description for an item as change-tracked data members on a Poco.
 * Each amount is stored as a nullable decimal but exposed as a plain decimal that reads 0 while
 * unset. The description getter normalizes what is stored rather than the setter, so the stored
 * value stays as it was given.
 */
using System;
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class ItemFees : Poco
    {
        public ItemFees()
            : base(true) { }


        /// <summary>
        /// The backing field stays null until the setter runs, and the getter turns null into 0.0m.
        /// Because the setter takes a non-nullable decimal, a fee cannot be cleared back to null
        /// through the property.
        /// </summary>
        private decimal? _Fee;
        [DataMember]
        public decimal Fee
        {
            get
            {
                return _Fee ?? 0.0m;
            }
            set
            {
                SetProperty(ref _Fee, value, "Fee");
            }
        }

        private decimal? _ListingFee;
        [DataMember]
        public decimal ListingFee
        {
            get
            {
                return _ListingFee ?? 0.0m;
            }
            set
            {
                SetProperty(ref _ListingFee, value, "ListingFee");
            }
        }

        private decimal? _GalleryFee;
        [DataMember]
        public decimal GalleryFee
        {
            get
            {
                return _GalleryFee ?? 0.0m;
            }
            set
            {
                SetProperty(ref _GalleryFee, value, "GalleryFee");
            }
        }

        private decimal? _FeaturedFee;
        [DataMember]
        public decimal FeaturedFee
        {
            get
            {
                return _FeaturedFee ?? 0.0m;
            }
            set
            {
                SetProperty(ref _FeaturedFee, value, "FeaturedFee");
            }
        }

        private string _Description;
        [DataMember]
        public string Description
        {
            get
            {
                // Null or empty text reads as an empty string, and other text is trimmed on each
                // read, so "  Gallery " reads as "Gallery" while the untrimmed value is what
                // SetProperty compares and stores.
                if (string.IsNullOrEmpty(_Description))
                    return "";
                return _Description.Trim();
            }
            set
            {
                SetProperty(ref _Description, value, "Description");
            }
        }

        private decimal? _AdditionalImageFee;
        [DataMember]
        public decimal AdditionalImageFee
        {
            get
            {
                return _AdditionalImageFee ?? 0.0m;
            }
            set
            {
                SetProperty(ref _AdditionalImageFee, value, "AdditionalImageFee");
            }
        }
    }
}
