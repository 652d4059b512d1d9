/*
 * Holds one serialized count per container filter mode and hands them back by mode through
 * GetCount, which is how the class meets ICounts<ContainerFilterMode>. Each count is a plain int
 * that whoever builds the object fills in. GetCount does no work beyond choosing the property that
 * matches the mode it is given.
 */
using System;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class ContainerCounts : Poco, ICounts<ContainerFilterMode>
    {
        #region Model properties
        /// <summary>
        ///     All
        /// </summary>
        [DataMember]
        public int All { get; set; }

        /// <summary>
        ///     Created
        /// </summary>
        [DataMember]
        public int Created { get; set; }

        /// <summary>
        ///     Sorting
        /// </summary>
        [DataMember]
        public int Sorting { get; set; }

        /// <summary>
        ///     Missing
        /// </summary>
        [DataMember]
        public int Missing { get; set; }

        /// <summary>
        ///     Retired
        /// </summary>
        [DataMember]
        public int Retired { get; set; }

        /// <summary>
        ///     Sorted
        /// </summary>
        [DataMember]
        public int Sorted { get; set; }

        /// <summary>
        ///     Suspended
        /// </summary>
        [DataMember]
        public int Suspended { get; set; }

        /// <summary>
        ///     Received
        /// </summary>
        [DataMember]
        public int Received { get; set; }
        #endregion

        #region Constructors
        public ContainerCounts() : base(true) { }
        #endregion

        #region Methods
        /// <summary>
        /// Maps each of the eight listed modes to the property with the same name; for example,
        /// ContainerFilterMode.Sorting returns Sorting. Any other value, such as an int cast to the
        /// enum that matches no member, falls through the switch to the exception.
        /// </summary>
        public int GetCount(ContainerFilterMode filterMode)
        {
            switch (filterMode)
            {
                case ContainerFilterMode.All:
                    return this.All;
                case ContainerFilterMode.Created:
                    return this.Created;
                case ContainerFilterMode.Sorting:
                    return this.Sorting;
                case ContainerFilterMode.Missing:
                    return this.Missing;
                case ContainerFilterMode.Retired:
                    return this.Retired;
                case ContainerFilterMode.Sorted:
                    return this.Sorted;
                case ContainerFilterMode.Suspended:
                    return this.Suspended;
                case ContainerFilterMode.Received:
                    return this.Received;
            }

            // Reached only when no case matched. For an enum value that has no name, ToString
            // gives its number, so the message shows that number.
            throw new ArgumentException("Unknown enum value " + filterMode.ToString());
        }
        #endregion
    }
}
