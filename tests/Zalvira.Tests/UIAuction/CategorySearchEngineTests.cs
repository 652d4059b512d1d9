using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zalvira.UI.Auction.Models;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;

namespace Zalvira.Tests.UIAuction
{
    public class CategorySearchEngineTests
    {
        /// <summary>
        /// Books (1, external 10) > Fiction (2), Poetry (3, disabled); Music (4, external 40) > Jazz (5, disabled).
        /// </summary>
        private static CategorySearchEngine Engine()
        {
            var books = new Category { CategoryID = 1, ExternalID = 10, Name = "Books", Children = new List<Category>
            {
                new Category { CategoryID = 2, ExternalID = 20, Name = "Fiction" },
                new Category { CategoryID = 3, ExternalID = 30, Name = "Poetry", Enabled = false },
            } };
            var music = new Category { CategoryID = 4, ExternalID = 40, Name = "Music", Children = new List<Category>
            {
                new Category { CategoryID = 5, ExternalID = 50, Name = "Jazz", Enabled = false },
            } };
            var root = new Category { Children = new List<Category> { books, music } };
            root.RebuildParentRelationships();
            return new CategorySearchEngine(root);
        }

        // Every word must match, in any case; IDs match too; disabled categories are never found; a
        // parent whose children are all disabled counts as a leaf. Results follow the breadcrumb.
        [Theory]
        [InlineData("BOOKS fic", false, new[] { 2 })]
        [InlineData("books", false, new[] { 1, 2 })]
        [InlineData("books", true, new[] { 2 })]
        [InlineData("40", false, new[] { 4 })]
        [InlineData("poetry", false, new int[0])]
        [InlineData("music", true, new[] { 4 })]
        public void Search_MatchesAllWordsOfEnabledCategories(string query, bool leavesOnly, int[] expectedIDs)
        {
            Assert.Equal(expectedIDs, Engine().Search(query, leavesOnly).Select(c => c.CategoryID));
        }
    }
}
