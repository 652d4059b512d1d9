/*
 * Gives a case-insensitive word search over the enabled categories of a category tree: the
 * constructor flattens the tree once into a dictionary, and Search keeps the entries whose key
 * contains every query word.
 */
using Zalvira.WCF.Metadata.Biz;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Auction.Models
{
    public class CategorySearchEngine
    {
        private readonly Dictionary<string, Category> flatCategoryCollection;

        public CategorySearchEngine(Category rootCategory)
        {
            if (rootCategory == null) { throw new ArgumentNullException(nameof(rootCategory)); }

            // Each key joins the lowercased breadcrumb, CategoryID and ExternalID, so a query word
            // can match an ID as well as a name; two enabled categories with equal keys make
            // ToDictionary throw.
            flatCategoryCollection = rootCategory.FlattenTree()
                .Where(c => c.Enabled)
                .ToDictionary(c => $"{CleanString(c.Breadcrumb)}-{c.CategoryID}-{c.ExternalID}", c => c);
        }

        public List<Category> Search(string query, bool includeJustLeaves)
        {
            var words = CleanString(query).Split(' ').ToList();

            var categories = flatCategoryCollection
                .Where(k =>
                {
                    foreach (var w in words)
                    {
                        // Every word must match; splitting on single spaces turns a doubled space
                        // into an empty word, which every key contains.
                        if (!k.Key.Contains(w)) { return false; }
                    }

                    return true;
                })
                .Select(k => k.Value);

            if (includeJustLeaves)
            {
                categories = categories.Where(c => c.EnabledChildren.Count() == 0);
            }

            return categories.OrderBy(c => c.Breadcrumb).ToList();
        }

        private string CleanString(string str)
        {
            return str.ToLower();
        }
    }
}
