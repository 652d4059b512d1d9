/*
 * Service calls that MetadataServiceClient implements, for one category's attributes and for
 * SellHound motif image URLs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.WCF.Metadata
{
    public interface IMetadataServiceClient
    {
        Task<IReadOnlyList<Attribute>> GetCategoryAttributesAsync(Category category);

        Task<string> GetSellHoundMotifUrl(string attributeID, string value);
    }
}
