/*
 * Checks the category tree model, its file cache and the CategoryTree loader. Tree builds the same
 * three-level tree for a given type and links each node to its parent. Data wraps two such trees
 * with a timestamp as one cache snapshot. The tests save that snapshot to a per-test temp
 * directory, find it again with its timestamp and load it back. They then let CategoryTree load
 * from that directory with a client whose contract factory returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;

namespace Zalvira.Tests.Foundation
{
    public sealed class CategoryTreeTests : IDisposable
    {
        /// <summary>
        /// Unique for each instance; Dispose deletes it along with everything in it.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "zalvira-categories-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }

        /// <summary>
        /// Wrapper (type) > Books (1) > Fiction (2, external 20, disabled).
        /// </summary>
        private static Category Tree(CategoryType type)
        {
            var fiction = new Category { CategoryID = 2, ExternalID = 20, Name = "Fiction", CategoryType = type, Enabled = false };
            var books = new Category { CategoryID = 1, ExternalID = 10, Name = "Books", CategoryType = type, Children = new List<Category> { fiction } };
            var root = new Category { CategoryType = type, Children = new List<Category> { books } };
            // Called after all children are assigned, so every node in the tree gets its parent
            // link.
            root.RebuildParentRelationships();
            return root;
        }

        private static CategoryTreeData Data() => new CategoryTreeData
        {
            Timestamp = new DateTime(2024, 1, 2, 3, 4, 5),
            RootCategories = new Dictionary<CategoryType, Category> { [CategoryType.Ebay] = Tree(CategoryType.Ebay), [CategoryType.Neatoscan] = Tree(CategoryType.Neatoscan) }
        };

        [Fact]
        public void Find_ByID_ExternalID_Breadcrumb_AndTopLevelAncestor()
        {
            var root = Tree(CategoryType.Ebay);

            var fiction = root.Find(2);
            Assert.Equal("Fiction", fiction.Name);
            // The flag decides whether disabled categories count: with true the disabled Fiction
            // is found by external ID 20, with false it is not.
            Assert.Same(fiction, root.Children.Find(20, true));
            Assert.Null(root.Children.Find(20, false));
            // Breadcrumb lookup ignores case and the spacing around '>'.
            Assert.Same(fiction, root.Children.Find("books >fiction"));
            Assert.Equal("Books > Fiction", fiction.Breadcrumb);
            Assert.Equal("Books", fiction.FindTopLevelAncestor().Name);
        }

        [Fact]
        public void SaveAndLoad_RoundTripsTheTree()
        {
            // The returned path must match what the latest-file lookup finds, along with the
            // snapshot's timestamp.
            var saved = CategoryTreeHelper.SaveToDirectory(Data(), directory);

            var (latest, timestamp) = CategoryTreeHelper.GetLatestCacheFilepathFromDirectory(directory);
            Assert.Equal(saved, latest);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), timestamp);

            var loaded = CategoryTreeHelper.LoadFromFile(latest);
            Assert.Equal(new[] { CategoryType.Neatoscan, CategoryType.Ebay }.OrderBy(t => t), loaded.RootCategories.Keys.OrderBy(t => t));
            var fiction = loaded.RootCategories[CategoryType.eBay].Children.Single().Children.Single();
            Assert.Equal(20, fiction.ExternalID);
            Assert.False(fiction.Enabled);
            // Parent links exist after loading, and Books, which was never disabled, loads as
            // enabled.
            Assert.True(fiction.Parent.Enabled);
            Assert.Equal("Books > Fiction", fiction.Breadcrumb);
        }

        [Fact]
        public async Task Load_WithoutServer_UsesTheCache_OrStaysNewWhenThereIsNone()
        {
            var tree = new CategoryTree(new MetadataServiceClient(() => null), directory);

            // With no cache file and no working server the load throws, the status stays New and
            // LoadTask stays incomplete.
            await Assert.ThrowsAnyAsync<Exception>(() => tree.LoadAsync(false, false, false));
            Assert.Equal(CategoryTreeStatus.New, tree.Status);
            Assert.False(tree.LoadTask.IsCompleted);

            CategoryTreeHelper.SaveToDirectory(Data(), directory);
            // With a cache file present, the same call succeeds.
            await tree.LoadAsync(false, false, false);

            Assert.Equal(CategoryTreeStatus.Loaded, tree.Status);
            Assert.True(tree.LoadTask.IsCompletedSuccessfully);
            Assert.True(tree.HasCategoryType(CategoryType.Ebay));
            Assert.False(tree.HasCategoryType(CategoryType.Shopify));
            // GetRootCategory with no argument gives the Neatoscan root.
            Assert.Same(tree.GetRootCategory(), tree.GetRootCategory(CategoryType.Neatoscan));
            Assert.Same(tree.GetRootCategory(CategoryType.Ebay), tree.GetRootCategory(CategoryType.eBay).Children.Single().Parent);
            // Books has no attributes here, and the lookup returns an empty result rather than
            // throwing.
            Assert.Empty(tree.GetAttributesForCategory(tree.GetRootCategory().Find(1)));
        }
    }
}
