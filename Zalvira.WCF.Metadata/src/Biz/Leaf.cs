using System.Collections.Generic;
using System.Linq;

namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// Link from a category to its counterpart (cousin) in another category tree.
    /// </summary>
    public class Leaf
    {
        public Leaf()
        {
        }

        public Leaf(Category cousin)
        {
            CategoryType = cousin.CategoryType;
            CategoryID = cousin.CategoryID;
        }

        public CategoryType CategoryType { get; set; }

        public int CategoryID { get; set; }
    }

    public static class LeafExtensionMethods
    {
        /// <summary>
        /// The links into the given tree.
        /// </summary>
        public static IEnumerable<Leaf> Find(this IEnumerable<Leaf> leafs, CategoryType categoryType)
        {
            return leafs.Where(l => l.CategoryType == categoryType);
        }
    }
}
