/*
 * Two-way choice between listing, 0 and the default, and verifying, 1.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum ListOrVerify
    {
        List = 0,
        Verify = 1
    }
}
