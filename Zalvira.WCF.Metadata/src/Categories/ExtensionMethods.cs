using Zalvira.WCF.Metadata.Biz;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.WCF.Metadata.Categories
{
    /// <summary>
    /// Tree helpers; the recursive ones have no cycle guard except FindTopLevelAncestor.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Select all the parents in the list of items
        /// </summary>
        public static List<Category> Parents(this IEnumerable<Category> categories)
        {
            // Keeps only items with no Parent, so after a rebuild these are the roots.
            return categories.Where(i => i.Parent == null).ToList();
        }

        /// <summary>
        /// Iterates through all children within a Category to rebuild parent relationships. It's the same as sets Category.Children.Parent = Category.
        /// </summary>
        public static void RebuildParentRelationships(this Category category)
        {
            // Recursion runs as deep as the tree.
            foreach (var child in category.Children)
            {
                child.Parent = category;
                child.RebuildParentRelationships();
            }
        }

        /// <summary>
        /// Searching upward through the category tree returns the top most Ancestor
        /// </summary>
        public static Category FindTopLevelAncestor(this Category category)
        {
            int currentLevel = 0;

            Category ParentRecursive(Category checkCategory)
            {
                if (checkCategory == null) throw new ArgumentNullException(nameof(checkCategory));

                // Stops a cycle among parents from recursing forever and caps the walk at 100
                // steps.
                if (++currentLevel > 100) throw new InvalidOperationException("Too many ancestors. The category tree is either too deep, or there is a circular reference of parents.");

                // Stops one level below the top node, so the returned category's Parent is the top
                // node, e.g. the synthetic per-type wrapper built on load.
                return checkCategory?.Parent?.Parent == null
                    ? checkCategory
                    : ParentRecursive(checkCategory.Parent);
            }

            return ParentRecursive(category);
        }

        /// <summary>
        /// Filter that only returns categories where Category.Children == 0.
        /// </summary>
        public static List<Category> Leaves(this List<Category> categories)
        {
            // Only checks the items given and does not walk into descendants.
            return categories.Where(i => i.Children.Count == 0).ToList();
        }

        /// <summary>
        /// Filter that only returns categories where Category.Conditions > 0.
        /// </summary>
        public static List<Category> FindWithConditions(this List<Category> categories)
        {
            // Items that match are returned first, followed by matches found in their descendants,
            // depth first.
            var conditionalCategories = categories.Where(i => i.Conditions.Count > 0).ToList();
            foreach (var category in categories)
                foreach (var condition in FindWithConditions(category.Children))
                    conditionalCategories.Add(condition);

            return conditionalCategories;
        }

        /// <summary>
        /// Matches based on the Related Category ID and if found adds the Category
        /// </summary>
        public static void SetLeafs(this List<Category> categories, List<Category> cousins)
        {
            // A null cousins list throws once categories is not empty.
            if (categories == null) return;

            foreach (var category in categories)
            {
                // Each matching cousin adds a new Leaf every time, so calling this twice adds
                // duplicates.
                foreach (var cousin in cousins.Where(i => i.RelatedCategoryID == category.CategoryID))
                {
                    category.Leafs.Add(new Leaf(cousin));
                }
            }
        }

        /// <summary>
        ///  Returns the first category that has no children weather that be the working category, or any decendant.
        /// </summary>
        public static Category FirstLeaf(this Category category)
        {
            // Follows the first child at each level; a null entry in Children would throw.
            return category.Children.Count == 0
                       ? category
                       : category.Children.FirstOrDefault().FirstLeaf();
        }

        /// <summary>
        /// Find the related category
        /// </summary>
        public static Category FindCousin(this Category item, List<Category> items)
        {
            if (item == null) return null;
            return items.FirstOrDefault(i => i.RelatedCategoryID == item.CategoryID);
        }

        /// <summary>
        /// Navigates a List of top level categories and finds the first leaf
        /// </summary>
        public static Category FirstLeaf(this List<Category> items)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            return items.FirstOrDefault().FirstLeaf();
        }

        /// <summary>
        /// Navigates a List of top level categories and finds the first one that has a leaf of the given type
        /// </summary>
        public static Category FirstLeaf(this List<Category> items, Biz.CategoryType type)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            // Returns the top-level item itself, not the leaf inside it.
            return items.FirstOrDefault(i => i.HasLeaf(type));
        }

        /// <summary>
        /// Finds the Category based on the categoryID passed in
        /// </summary>
        /// <param name="category"></param>
        /// <param name="categoryID"></param>
        /// <param name="isExternalID"></param>
        public static Category Find(this Category category, long categoryID, bool isExternalID = false)
        {
            // Searches only descendants, never the category itself.
            return category.Children.Find(categoryID, isExternalID);
        }

        public static Category Find(this List<Category> items, long categoryID, bool isExternalID = false)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            var c = null as Category;
            // isExternalID compares against ExternalID instead of CategoryID.
            if (isExternalID)
                c = items.FirstOrDefault(i => i.ExternalID == categoryID);
            else
                c = items.FirstOrDefault(i => i.CategoryID == categoryID);

            if (c != null)
            {
                return c;
            }

            // Breadth first at each level: siblings are checked before the search goes into their
            // children.
            foreach (var child in items)
            {
                c = child.Children.Find(categoryID, isExternalID);
                if (c != null)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the Category based on the relatedCategoryID passed in
        /// </summary>
        /// <param name="items"></param>
        /// <param name="relatedCategoryID"></param>
        public static Category FindRelated(this List<Category> items, int relatedCategoryID)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            var c = items.FirstOrDefault(i => i.RelatedCategoryID == relatedCategoryID);

            if (c != null)
            {
                return c;
            }

            foreach (var child in items)
            {
                c = FindRelated(child.Children, relatedCategoryID);
                if (c != null)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the Category based on the breadcrumb passed in
        /// </summary>
        /// <param name="items"></param>
        /// <param name="breadcrumb"></param>
        public static Category Find(this List<Category> items, string breadcrumb)
        {
            return items.Find(breadcrumb, 0);
        }
        public static Category Find(this List<Category> items, string breadcrumb, int level)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            // Normalises spaces around ">" and lowercases, e.g. "A > B >C" becomes ["a","b","c"].
            var crumbs = breadcrumb.Replace(" > ", ">").Replace(" >", ">").Replace("> ", ">").ToLower().Split('>').ToList();
            // Rebuilds the path up to the current level, e.g. level 1 gives "a > b".
            var crumb = string.Join(" > ", crumbs.Take(level + 1));

            // Compares against the full Breadcrumb in lowercase, so breadcrumbs must use " > "
            // separators to match.
            Category c = items.FirstOrDefault(i => i.Breadcrumb.ToLower() == crumb);

            // Stops at the last crumb or at a dead end, so a partial match can come back as the
            // deepest category found.
            if (crumbs.Count == level + 1
                || c == null
                || c.Children == null)
            {
                return c;
            }

            return c.Children.Find(breadcrumb, level + 1);
        }

        /// <summary>
        /// Adds a category to the list or returns null
        /// </summary>
        public static Category AddCategory(this List<Category> items, Category item)
        {
            if (items == null)
            {
                return null;
            }

            items.Add(item);
            return item;
        }

        /// <summary>
        /// If there is a Lookup od child categories tied to the main category this method will return
        /// a list of categories that belong to the main category. If the passed in Lookup does not contain 
        /// children and empty list is returned.
        /// </summary>
        public static IEnumerable<Category> BelongsTo(this ILookup<long?, Category> items, Category item)
        {
            if (items == null)
            {
                return new List<Category>();
            }

            // A missing key gives an empty sequence, because an ILookup indexer never throws.
            return items[item.CategoryID];
        }
    }
}
