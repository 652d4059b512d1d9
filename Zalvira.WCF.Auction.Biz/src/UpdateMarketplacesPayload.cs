using System;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Body of updateMarketplaces.
    /// </summary>
    [Serializable]
    public class UpdateMarketplacesPayload
    {
    }
}
