/*
 * Holds a count of products for each filter mode, plus per-sub-status groups for the Incomplete
 * and ActiveUnsold modes. The GetCount overloads map a filter mode, or a filter mode with a
 * sub-status, to one of those stored numbers. Callers fill in the counts, and the lookups only
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductCounts : Zalvira.WCF.Core.Poco, ICounts<ProductFilterMode>
    {
        #region Hibernate Properties [DataMember]
        [DataMember]
        public int All { get; set; }
        [DataMember]
        public int Created { get; set; }
        [DataMember]
        public int Sorted { get; set; }
        [DataMember]
        public int Incomplete { get; set; }
        /// <summary>
        /// Starts as an empty list, so the sub-status lookup can query it before anything is added.
        /// </summary>
        [DataMember]
        public List<ProductGroupIncomplete> IncompleteGroups { get; set; } = new List<ProductGroupIncomplete>();
        [DataMember]
        public int AwaitingReview { get; set; }
        [DataMember]
        public int Active { get; set; }
        [DataMember]
        public int Pending { get; set; }
        [DataMember]
        public int Error { get; set; }
        [DataMember]
        public int ActiveUnsold { get; set; }
        [DataMember]
        public List<ProductGroupActiveUnsold> ActiveUnsoldGroups { get; set; } = new List<ProductGroupActiveUnsold>();
        #endregion

        public ProductCounts()
            : base(true)
        {
        }

        /// <summary>
        /// Gets the count for a ProductFilterMode value.
        /// </summary>
        public int GetCount(ProductFilterMode filterMode)
        {
            // Only nine modes have a case. Any other value, such as
            // IncompleteAuthenticationComplete, reaches default and throws ArgumentException.
            switch (filterMode)
            {
                case ProductFilterMode.All:
                    return All;
                case ProductFilterMode.Created:
                    return Created;
                case ProductFilterMode.Sorted:
                    return Sorted;
                case ProductFilterMode.Incomplete:
                    return Incomplete;
                case ProductFilterMode.AwaitingReview:
                    return AwaitingReview;
                case ProductFilterMode.Active:
                    return Active;
                case ProductFilterMode.Pending:
                    return Pending;
                case ProductFilterMode.Error:
                    return Error;
                case ProductFilterMode.ActiveUnsold:
                    return ActiveUnsold;
                default:
                    throw new ArgumentException("Unknown enum value " + filterMode.ToString());
            }
        }

        /// <summary>
        /// Returns the count of one group. subStatus is unboxed to the mode's sub-status enum, so a
        /// null or a value of an unsuitable type throws there.
        /// </summary>
        public int GetCount(ProductFilterMode filterMode, object subStatus)
        {
            switch (filterMode)
            {
                case ProductFilterMode.Incomplete:
                    // Single needs exactly one group with that status: none or more than one
                    // throws InvalidOperationException.
                    return IncompleteGroups.Single(x => x.Status == (ProductIncompleteSubStatus)subStatus).Count;
                case ProductFilterMode.ActiveUnsold:
                    return ActiveUnsoldGroups.Single(x => x.Status == (ProductActiveUnsoldSubStatus)subStatus).Count;
            }

            // Every mode other than Incomplete and ActiveUnsold ends up here.
            throw new ArgumentException(string.Format("There are no sub statuses defined for the filter mode {0}.", filterMode), "filterMode");
        }
    }
}
