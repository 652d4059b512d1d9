using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;

namespace Zalvira.WCF.Metadata
{
    /// <summary>
    /// Category trees, category attributes and SellHound motifs from the Web API (metadata/...
    /// routes). It has no WCF contract.
    /// </summary>
    public class MetadataServiceClient : ServiceClient<object>, IMetadataServiceClient
    {
        public MetadataServiceClient(Func<object> contractFactory, Dictionary<string, string> apiSettings = null) : base(contractFactory)
        {
            if (apiSettings != null)
            {
                this.WebAPIUrl = apiSettings.GetValue("WebAPIServiceUrl", null);
                this.WebAPIServiceIdentityServerGetToken = apiSettings.GetValue("WebAPIServiceIdentityServerGetToken", null);
                this.WebAPIServiceIdentityServerClientID = apiSettings.GetValue("WebAPIServiceIdentityServerClientID", null);
                this.WebAPIServiceIdentityServerClientSecret = apiSettings.GetValue("WebAPIServiceIdentityServerClientSecret", null);
            }
        }

        /// <summary>
        /// When the server's category trees last changed.
        /// </summary>
        public Task<DateTime> GetCategoryTreeTimestampAsync()
        {
            return ExecuteGet<DateTime>("metadata/categories/timestamp");
        }

        /// <summary>
        /// The level 1 categories of a tree with all their descendants, parents rebuilt.
        /// </summary>
        public async Task<List<Category>> GetCategoriesAsync(CategoryType categoryType)
        {
            var categories = await ExecuteGet<List<Category>>("metadata/categories", $"categoryType={categoryType}") ?? new List<Category>();
            categories.ForEach(c => c.RebuildParentRelationships());
            return categories;
        }

        public async Task<IReadOnlyList<Biz.Attribute>> GetCategoryAttributesAsync(Category category)
        {
            var attributes = await ExecuteGet<List<Biz.Attribute>>("metadata/attributes", $"categoryType={category.CategoryType}&categoryID={category.CategoryID}") ?? new List<Biz.Attribute>();
            attributes.ForEach(a => a.Category = category);
            return attributes;
        }

        /// <summary>
        /// The attributes of every category of a tree, keyed by CategoryID.
        /// </summary>
        public async Task<Dictionary<int, List<Biz.Attribute>>> GetAllCategoryAttributesAsync(CategoryType categoryType)
        {
            return await ExecuteGet<Dictionary<int, List<Biz.Attribute>>>("metadata/attributes/all", $"categoryType={categoryType}") ?? new Dictionary<int, List<Biz.Attribute>>();
        }

        /// <summary>
        /// URL of the SellHound motif image for an attribute value.
        /// </summary>
        public Task<string> GetSellHoundMotifUrl(string attributeID, string value)
        {
            return ExecuteGet<string>("metadata/sellhound/motif", $"attributeID={WebUtility.UrlEncode(attributeID)}&value={WebUtility.UrlEncode(value)}");
        }
    }
}
