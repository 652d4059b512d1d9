using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common
{
    public enum AmazonMarketplaceRegion
    {
        /// <summary>
        /// The trailing notes on NA and EU give the alternate market each region stands for.
        /// </summary>
        NA = 0, //OR US
        EU = 1, //OR FR
        CA = 2,
    }
}
