/*
 * Translates a container filter mode into the container status of the same name, so that a filter
 * choice can be used as a status value.
 */
using System;

namespace Zalvira.WCF.Auction.Biz
{
    public static class ContainerFilterModeExtensionMethods
    {
        /// <summary>
        /// Converts a ContainerFilterMode value to a ContainerStatus value if possible
        /// </summary>
        /// <param name="filterMode"></param>
        /// <returns></returns>
        public static ContainerStatus ToContainerStatus(this ContainerFilterMode filterMode)
        {
            // ContainerFilterMode.All has no case here because it stands for no single status, so
            // All, like any value not listed, reaches the exception below.
            switch (filterMode)
            {
                case ContainerFilterMode.Created:
                    return ContainerStatus.Created;
                case ContainerFilterMode.Missing:
                    return ContainerStatus.Missing;
                case ContainerFilterMode.Retired:
                    return ContainerStatus.Retired;
                case ContainerFilterMode.Sorted:
                    return ContainerStatus.Sorted;
                case ContainerFilterMode.Sorting:
                    return ContainerStatus.Sorting;
                case ContainerFilterMode.Suspended:
                    return ContainerStatus.Suspended;
                case ContainerFilterMode.Received:
                    return ContainerStatus.Received;
            }

            // A plain Exception, not an ArgumentException, so a caller that catches only
            // ArgumentException will not catch this one.
            throw new Exception($"{filterMode} cannot be converted to {nameof(ContainerStatus)}.");
        }
    }
}
