using System.Collections.Generic;
using Zalvira.WCF.Metadata.Biz;
using Attribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.UI.Auction.Models
{
    /// <summary>
    /// Locally kept category attributes, used instead of the metadata service when the account
    /// enables the attribute cache.
    /// </summary>
    public interface IAttributeCache
    {
        IEnumerable<Attribute> GetAttributesForCategory(Category category);
    }
}
