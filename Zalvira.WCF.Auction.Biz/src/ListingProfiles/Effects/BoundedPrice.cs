/*
 * Holds a price Amount for a value range from LowerBound to UpperBound. Its text form is
 * "Amount,UpperBound,LowerBound", and ToString and the string constructor use that same order.
 */
using Zalvira.WCF.Core;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    public class BoundedPrice : Poco
    {
        public BoundedPrice() : base(true)
        { }

        public BoundedPrice(string commaDelimitedString) : base(true)
        {
            // The text must split into exactly three parts. For example, "9.5,10,2" gives Amount
            // 9.5, UpperBound 10 and LowerBound 2.
            var items = commaDelimitedString.Split(new char[] { ',' });
            if (items.Length != 3)
            {
                throw new ArgumentException("There should be three comma separated elements in the string");
            }
            else
            {
                this.Amount = Decimal.Parse(items[0]);
                this.UpperBound = Decimal.Parse(items[1]);
                this.LowerBound = Decimal.Parse(items[2]);
            }
        }

        /// <summary>
        /// UpperBound is not set by this constructor and stays at the decimal default of zero.
        /// </summary>
        public BoundedPrice(decimal amount, decimal lowerBound)
            : base(true)
        {
            this.Amount = amount;
            this.LowerBound = lowerBound;
        }

        public BoundedPrice(decimal amount, decimal lowerBound, decimal upperBound)
            : base(true)
        {
            this.Amount = amount;
            this.LowerBound = lowerBound;
            this.UpperBound = upperBound;
        }

        [DataMember]
        public decimal UpperBound { get; set; }

        [DataMember]
        public decimal LowerBound { get; set; }

        [DataMember]
        public decimal Amount { get; set; }

        public override string ToString()
        {
            return string.Join(",", this.Amount.ToString(), UpperBound.ToString(), LowerBound.ToString());
        }
    }
}
