using System.Threading.Tasks;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.WCF.Metadata.Categories
{
    public interface ICategoryTree
    {
        CategoryTreeStatus Status { get; }

        /// <summary>
        /// Completes when the tree is first loaded, even if that is after this is read.
        /// </summary>
        Task LoadTask { get; }

        Task LoadAsync(bool waitForCategoryAttributes, bool enableShopifyOptions, bool enableGoodwillFindsOptions);

        /// <summary>
        /// The top node of a tree, or null when the tree is not loaded or has no such type.
        /// </summary>
        Category GetRootCategory(CategoryType categoryType = CategoryType.Neatoscan);

        bool HasCategoryType(CategoryType categoryType);
    }
}
