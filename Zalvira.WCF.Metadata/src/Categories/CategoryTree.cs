/*
 * Holds the category trees on the device and, once they are loaded, every category's attributes in
 * memory. LoadAsync picks the tree types and gets the tree data from the newest cache folder or
 * from the service. It then adds empty trees for types the data lacks, links parents, and
 * publishes the result through Status and LoadTask. The attributes are fetched afterwards, one
 * tree at a time, into a concurrent dictionary that GetAttributesForCategory reads. Lookups made
 * before that fetch finishes return nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Common;
using Zalvira.WCF.Metadata.Attributes;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.WCF.Metadata.Categories
{
    /// <summary>
    /// The category trees on the device. LoadAsync reads the newest cache folder (see
    /// CategoryTreeHelper) while it is as recent as the server's trees, otherwise downloads the
    /// trees and saves them as a new cache folder. The attributes of every category are then
    /// fetched into memory, which is the IAttributeCache.
    /// </summary>
    public class CategoryTree : ICategoryTree, IAttributeCache
    {
        private readonly MetadataServiceClient metadataServiceClient;
        private readonly string cacheDirectory;
        /// <summary>
        /// Continuations run asynchronously, so code awaiting LoadTask does not run inline inside
        /// TrySetResult on the loading thread.
        /// </summary>
        private readonly TaskCompletionSource<object> loadTcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// Keyed by tree and CategoryID. The attribute load writes it, possibly in the background,
        /// while lookups read it.
        /// </summary>
        private readonly ConcurrentDictionary<(CategoryType, int), List<Biz.Attribute>> attributes = new ConcurrentDictionary<(CategoryType, int), List<Biz.Attribute>>();
        private IDictionary<CategoryType, Category> rootCategories;

        public CategoryTree(MetadataServiceClient metadataServiceClient, string cacheDirectory)
        {
            this.metadataServiceClient = metadataServiceClient ?? throw new ArgumentNullException(nameof(metadataServiceClient));
            this.cacheDirectory = cacheDirectory ?? throw new ArgumentNullException(nameof(cacheDirectory));
        }

        public CategoryTreeStatus Status { get; private set; }

        public Task LoadTask => loadTcs.Task;

        /// <summary>
        /// The Shopify and GoodwillFinds trees are loaded only when enabled; every other type has a tree. A failure leaves the
        /// status New (LoadTask keeps waiting), so a later call tries again.
        /// </summary>
        public async Task LoadAsync(bool waitForCategoryAttributes, bool enableShopifyOptions, bool enableGoodwillFindsOptions)
        {
            Status = CategoryTreeStatus.Loading;
            try
            {
                // Distinct collapses aliases, so each tree is asked for once: Neatoscan, Ebay,
                // SortGeek, Shopify, GoWholesaleFirst, Auction and NeatoscanCache, less the
                // disabled ones.
                var types = EnumEx.GetValues<CategoryType>().Distinct()
                    .Where(t => t != CategoryType.None)
                    .Where(t => enableShopifyOptions || t != CategoryType.Shopify)
                    .Where(t => enableGoodwillFindsOptions || t != CategoryType.GoWholesaleFirst)
                    .ToList();
                var data = await LoadDataAsync(types);
                // A type the server has no categories for still gets its (empty) tree.
                foreach (var type in types.Where(t => !data.RootCategories.ContainsKey(t)))
                    data.RootCategories[type] = new Category { CategoryType = type, Children = new List<Category>() };
                foreach (var root in data.RootCategories.Values)
                    root.RebuildParentRelationships();

                rootCategories = data.RootCategories;
                Status = CategoryTreeStatus.Loaded;
                // TrySetResult is used because a later LoadAsync reaches this line again after
                // LoadTask has already completed.
                loadTcs.TrySetResult(null);
            }
            catch
            {
                Status = CategoryTreeStatus.New;
                throw;
            }

            // The attribute load starts after the try block, so its failure leaves the trees
            // loaded. It covers every key of rootCategories, and for cached data those may include
            // trees that were not asked for.
            var attributesTask = LoadAttributesAsync(rootCategories.Keys.ToList());
            // Without waiting, the continuation reads the exception of a faulted attribute load,
            // so that exception is not left unobserved.
            if (waitForCategoryAttributes)
                await attributesTask;
            else
                _ = attributesTask.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task<CategoryTreeData> LoadDataAsync(List<CategoryType> types)
        {
            var (latestDirectory, cachedTimestamp) = CategoryTreeHelper.GetLatestCacheFilepathFromDirectory(cacheDirectory);

            DateTime serverTimestamp;
            // A failure here is swallowed only when a cache folder exists. Otherwise it propagates
            // and LoadAsync resets the status.
            try
            {
                serverTimestamp = await metadataServiceClient.GetCategoryTreeTimestampAsync();
            }
            catch when (latestDirectory != null)
            {
                // Offline: the cached trees are used.
                return await Task.Run(() => CategoryTreeHelper.LoadFromFile(latestDirectory));
            }

            // Folder names keep whole seconds only.
            var serverSeconds = serverTimestamp.AddTicks(-(serverTimestamp.Ticks % TimeSpan.TicksPerSecond));
            // For example, a server time of 10:15:30.700 is cut to 10:15:30, so a folder stamped
            // 10:15:30 counts as current and is reused.
            if (latestDirectory != null && cachedTimestamp >= serverSeconds)
                return await Task.Run(() => CategoryTreeHelper.LoadFromFile(latestDirectory));

            var data = new CategoryTreeData { Timestamp = serverTimestamp, RootCategories = new Dictionary<CategoryType, Category>() };
            foreach (var type in types)
            {
                var categories = await metadataServiceClient.GetCategoriesAsync(type);
                // Types with no categories are left out here; LoadAsync gives them empty trees.
                if (categories.Count > 0)
                    data.RootCategories[type] = new Category { CategoryType = type, Children = categories.OrderBy(c => c.CategoryID).ToList() };
            }

            var savedDirectory = await Task.Run(() => CategoryTreeHelper.SaveToDirectory(data, cacheDirectory));
            // Older folders are deleted only after the new one is saved, so a failed save keeps
            // the previous cache.
            foreach (var directory in Directory.EnumerateDirectories(cacheDirectory, "CategoryCache.*").Where(d => Path.GetFullPath(d) != Path.GetFullPath(savedDirectory)).ToList())
                Directory.Delete(directory, true);

            return data;
        }

        private async Task LoadAttributesAsync(List<CategoryType> types)
        {
            // Trees are fetched one after another. If one call fails, the trees already fetched
            // keep their attributes.
            foreach (var type in types)
                foreach (var pair in await metadataServiceClient.GetAllCategoryAttributesAsync(type))
                    attributes[(type, pair.Key)] = pair.Value;
        }

        public Category GetRootCategory(CategoryType categoryType = CategoryType.Neatoscan)
        {
            return rootCategories != null && rootCategories.TryGetValue(categoryType, out var root) ? root : null;
        }

        public bool HasCategoryType(CategoryType categoryType)
        {
            return rootCategories?.ContainsKey(categoryType) ?? false;
        }

        public IEnumerable<Biz.Attribute> GetAttributesForCategory(Category category)
        {
            // The result is empty until the attribute load reaches this category's tree, or when
            // the server has no entry for the category.
            return attributes.TryGetValue((category.CategoryType, category.CategoryID), out var list) ? list : Enumerable.Empty<Biz.Attribute>();
        }
    }
}
