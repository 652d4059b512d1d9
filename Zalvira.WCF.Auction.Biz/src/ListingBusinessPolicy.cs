/*
 * Describes a named listing business policy of a given type, with an enabled flag and the external
 * IDs it has on each marketplace. It also holds an optional SgwShippingType and an optional
 * minimum and maximum weight. Properties with backing fields route writes through SetProperty; the
 * rest are plain auto-properties.
 */
using Zalvira.WCF.Core;
using MivoTec.Common.Auction;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [InitializeDefaultValues(false)]
    public class ListingBusinessPolicy : Poco
    {
        public ListingBusinessPolicy() : base(true) { }
        /// <summary>
        /// Only the name and type are set; Enabled stays unset and so reads as true.
        /// </summary>
        public ListingBusinessPolicy(string name, ListingBusinessPolicyType type) : base(true)
        {
            Name = name;
            Type = type;
        }
        #region ListingBusinessPolicyID
        [DataMember]
        public int ListingBusinessPolicyID { get; set; }
        #endregion

        #region Name
        [DataMember]
        public string Name { get; set; }
        #endregion

        #region Enabled
        bool? _Enabled;
        [DataMember]
        public bool Enabled
        {
            // Unset counts as enabled, so only an explicit false disables the policy.
            get { return _Enabled.HasValue == false || _Enabled.Value; }
            set { SetProperty(ref _Enabled, value); }
        }
        #endregion

        #region Type
        [DataMember]
        public ListingBusinessPolicyType Type { get; set; }
        #endregion

        #region MarketplacePolicies
        List<ListingBusinessPolicyMarketplace> _MarketplacePolicies;
        [DataMember]
        public List<ListingBusinessPolicyMarketplace> MarketplacePolicies
        {
            get
            {
                // Created empty on first read, so callers can add entries without a null check.
                // Setting null is accepted, and the next read replaces it with a new empty list.
                if (_MarketplacePolicies == null)
                    _MarketplacePolicies = new List<ListingBusinessPolicyMarketplace>();
                return _MarketplacePolicies;
            }
            set
            {
                SetProperty(ref _MarketplacePolicies, value);
            }
        }
        #endregion

        #region .:: SgwShippingType ::.
        [DataMember]
        public SgwShippingType? SgwShippingType { get; set; }
        #endregion

        #region .:: MinWeight ::.
        /// <summary>
        /// Null means no value given; the two weights are set independently of each other.
        /// </summary>
        decimal? _MinWeight;
        [DataMember]
        public decimal? MinWeight
        {
            get
            {
                return _MinWeight;
            }
            set
            {
                SetProperty(ref _MinWeight, value);
            }
        }
        #endregion

        #region .:: MaxWeight ::.
        decimal? _MaxWeight;
        [DataMember]
        public decimal? MaxWeight
        {
            get
            {
                return _MaxWeight;
            }
            set
            {
                SetProperty(ref _MaxWeight, value);
            }
        }
        #endregion
    }


}
