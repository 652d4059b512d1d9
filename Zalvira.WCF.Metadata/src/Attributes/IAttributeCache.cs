using System.Collections.Generic;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.WCF.Metadata.Attributes
{
    /// <summary>
    /// Category attributes kept on the device, read without a service call.
    /// </summary>
    public interface IAttributeCache
    {
        /// <summary>
        /// Empty when the category's attributes are not cached.
        /// </summary>
        IEnumerable<Attribute> GetAttributesForCategory(Category category);
    }
}
