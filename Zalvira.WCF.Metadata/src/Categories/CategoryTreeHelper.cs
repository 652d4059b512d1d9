using Zalvira.WCF.Metadata.Biz;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Zalvira.WCF.Metadata.Categories
{
    /// <summary>
    /// Loads and saves the category tree as one folder per snapshot, named "CategoryCache." plus a
    /// timestamp, holding one JSON file per root category.
    /// </summary>
    public static class CategoryTreeHelper
    {
        /// <summary>
        /// Sorts the same as chronologically because every field is fixed width and most
        /// significant first, so the latest folder is the greatest name by ordinal sort, e.g.
        /// "CategoryCache.20240102030405".
        /// </summary>
        public const string DateTimeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// Finds the most recent timestamped top level cache directory
        /// </summary>
        /// <param name="directory">The path to search for timestamped directories</param>
        /// <returns>The path and timestamp of the most recently timestamped cache directory. Returns a null path if unable to find a timestamped directory.</returns>
        public static (string name, DateTime timestamp) GetLatestCacheFilepathFromDirectory(string directory)
        {
            // make sure the directory exists
            Directory.CreateDirectory(directory);

            // Get the latest directory where the name starts with "CategoryCache" followed by digits
            var latestDir = Directory.EnumerateDirectories(directory)
                                 .OrderByDescending(s => s)
                                 .FirstOrDefault(f => Regex.Match(new FileInfo(f).Name, @"^CategoryCache.([0-9]+)").Success);

            // An empty or new cache folder ends up here, and callers get a null path with
            // DateTime.MinValue.
            if (latestDir == null)
            {
                return (null, DateTime.MinValue);
            }

            var dir = new DirectoryInfo(latestDir);
            // ParseExact throws if a folder matched the loose regex but does not hold exactly
            // fourteen digits after the prefix.
            var timestamp = DateTime.ParseExact(dir.Name, $@"'CategoryCache.'{DateTimeFormat}", CultureInfo.InvariantCulture, DateTimeStyles.None);

            return (latestDir, timestamp);
        }

        /// <summary>
        /// Retrieves the Root Category tree from a directory containing Json files.
        /// </summary>
        /// <param name="cacheDirectory">The FileSystem location for serialized categories. Each file should represent one RootCategory and multiple CategoryTypes.</param>
        /// <returns>The tree data with all deserialized RootCategories keyed by CategoryType. Files that fail to deserialize are skipped and logged.</returns>
        public static CategoryTreeData LoadFromFile(string cacheDirectory)
        {
            // Used for capturing Error Messages during the parallel deserialization process
            var errorMessages = new StringBuilder();

            // Load files in the cacheDirectory
            var rootCategoryFiles = Directory.EnumerateFiles(cacheDirectory);

            // Dictionary is not thread safe, so every read and write inside the parallel loop goes
            // through rootCategoriesLock.
            var rootCategories = new Dictionary<CategoryType, List<Category>>();
            object rootCategoriesLock = new object();

            int numProcessors = Environment.ProcessorCount;

            // Keeps at least one worker when the machine has a single processor, since
            // ProcessorCount - 1 would then be zero.
            var options = new ParallelOptions()
            {
                // Leave one for the development/deployment environment
                MaxDegreeOfParallelism = Math.Max(1, numProcessors - 1)
            };

            void AddToRootCategories(string file)
            {
                Category category = null;

                // A bad file only records an error, so one corrupt file never stops the rest of
                // the tree from loading.
                try
                {
                    category = DeserializeCategoryFromFile(file);
                }
                catch (Exception)
                {
                    // The StringBuilder is shared by all workers as well, so appends take the same
                    // lock.
                    lock (rootCategoriesLock)
                    {
                        errorMessages.AppendLine("Unable to deserialize top level category within " + file + " located at " + cacheDirectory);
                    }
                }

                if (category != null)
                {
                    lock (rootCategoriesLock)
                    {
                        if (!rootCategories.ContainsKey(category.CategoryType))
                        {
                            rootCategories.Add(category.CategoryType, new List<Category>());
                        }

                        rootCategories[category.CategoryType].Add(category);
                    }
                }
            }

            // Files finish in any order, so the lists filled here are unordered until the sort by
            // CategoryID below.
            Parallel.ForEach(rootCategoryFiles, options, AddToRootCategories);

            // The log file is only written when at least one file failed, and its name uses the
            // same timestamp format as the cache folders.
            if (errorMessages.Length > 0)
            {
                // Something went wrong in the deserialization process so log the errors.
                string errorDirectoryPath = @"C:\enslog\MetadataErrors\";
                if (!Directory.Exists(errorDirectoryPath))
                    Directory.CreateDirectory(errorDirectoryPath);

                File.WriteAllText(errorDirectoryPath + $"DeserializationErrors_{DateTime.Now.ToString(DateTimeFormat)}", errorMessages.ToString());
            }

            // Load Categories should only occur at server startup. SaveToCacheDirectory and SaveToId should either use a cache or Database call.
            var val = new CategoryTreeData
            {
                RootCategories = rootCategories
                    .ToDictionary(kv => kv.Key, kv => new Category
                    {
                        CategoryType = kv.Key,
                        Children = kv.Value
                            .OrderBy(x => x.CategoryID)
                            .ToList()
                    })
            };

            // Each CategoryType gets a synthetic wrapper Category whose Children are that type's
            // roots sorted by CategoryID; Timestamp is left at its default.
            return val;
        }

        /// <summary>
        /// Throws on I/O or JSON errors; LoadFromFile relies on this to log the file and move on.
        /// </summary>
        public static Category DeserializeCategoryFromFile(string file)
        {
            using (var fs = File.OpenRead(file))
            using (var sr = new StreamReader(fs))
            using (var r = new JsonTextReader(sr))
            {
                // Populate fills members missing from the JSON with their default values, which
                // mirrors the Ignore setting used when saving.
                var serializer = new JsonSerializer
                {
                    DefaultValueHandling = DefaultValueHandling.Populate
                };

                // Parent links are not in the JSON, so they must be rebuilt here or ancestor
                // lookups stop at the root.
                var root = serializer.Deserialize<Category>(r);
                // Now that we're deserializing a nested structure we need to re-cover Parent relationships
                root.RebuildParentRelationships();

                return root;
            }
        }

        /// <summary>
        /// Saves a directory of RootCategories with each CategoryType and its Decendants to a file path. One file per Root Category.
        /// </summary>
        /// <param name="data">Dictionary of RootCategories defined by each Category Type.</param>
        /// <param name="directory">Directory location for where all RootCategory files should be stored.</param>
        /// <returns>Directory path to the created timestamped directory</returns>
        public static string SaveToDirectory(CategoryTreeData data, string directory)
        {
            // Append Timestamp to the path if it exists
            var timeStampLocation = Path.Combine(directory, CategoryTreeHelper.BuildCacheFilename(data.Timestamp));

            // Does nothing if the folder already exists; the CreateNew streams below then throw if
            // a file is already there.
            Directory.CreateDirectory(timeStampLocation);

            // Save Root Categories by each Category Type
            foreach (var item in data.RootCategories)
            {
                var rootCategoryTypeChildren = item.Value.Children;

                // RootCategoryTypeChildren is already ordered by CategoryID from the loading process so there is no need to reorder the categories before saving.
                foreach (var rootCategoryTypeChild in rootCategoryTypeChildren)
                {
                    // Names look like "Type-42.json", so two roots with the same type and ID
                    // cannot both be saved in one folder.
                    var filename = $"{item.Key}-{rootCategoryTypeChild.CategoryID}.json";

                    using (var fs = new FileStream(Path.Combine(timeStampLocation, filename), FileMode.CreateNew))
                    {
                        SaveToStream(rootCategoryTypeChild, fs);
                    }
                }
            }

            return timeStampLocation;
        }

        /// <summary>
        /// Disposing the StreamWriter also closes the stream that was passed in.
        /// </summary>
        public static void SaveToStream(Category rootCategory, Stream stream)
        {
            using (var sw = new StreamWriter(stream))
            using (var writer = new JsonTextWriter(sw))
            {
                // Ignore drops members that hold their default values, so the loader must restore
                // them with Populate.
                var serializer = new JsonSerializer
                {
                    Formatting = Formatting.Indented,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                };

                serializer.Serialize(writer, rootCategory);
            }
        }

        /// <summary>
        /// Returns standardized formatted directory name that consists of a timestamp. It is used when the tree is saved to a directory.
        /// </summary>
        /// <param name="timestamp">The time stamp to include in the directory name.</param>
        public static string BuildCacheFilename(DateTime timestamp)
        {
            // Must match the format parsed in GetLatestCacheFilepathFromDirectory, or saved
            // folders will never be found again.
            return "CategoryCache." + timestamp.ToString(CategoryTreeHelper.DateTimeFormat);
        }

    }

    /// <summary>
    /// Internal use to store the list of RootCategories (i.e. Level1) and the creation timestamp of the tree.
    /// </summary>
    public class CategoryTreeData
    {
        public IDictionary<CategoryType, Category> RootCategories { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// Internal use to store exceptions that occurred when Deserializing a Category Tree.
    /// </summary>
    public class CategoryTreeLoadingError
    {
        public CategoryType erroredCategoryType { get; set; }
        public string ErrorMessage { get; set; }
    }
}
