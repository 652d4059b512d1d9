using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    /// <summary>
    /// Tracks items locked for picking in a local file per session so a later run can unlock what a
    /// crashed or closed session left locked.
    /// </summary>
    public static class PickingLockFile
    {
        /// <summary>
        /// Creates new lock file for uniqueGuid.
        /// </summary>
        /// <param name="items">Items.</param>
        /// <param name="uniqueGuid">Unique GUID.</param>
        public static void LockItems(IEnumerable<Item> items, Guid uniqueGuid)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            var filepath = GetFilepath(uniqueGuid);
            // One line per item as "ItemID;Version"; UnlockItemsAsync reads the version back as a
            // Guid and unlocks only if the item still has that version.
            File.WriteAllLines(filepath, items.Select(i => $"{i.ItemID};{i.Version}"));
        }

        /// <summary>
        /// Deletes the lock file.
        /// </summary>
        /// <param name="lockFileGuid">Lock file GUID.</param>
        public static void DeleteLockFile(Guid lockFileGuid)
        {
            // File.Delete does nothing when the file is already gone.
            File.Delete(GetFilepath(lockFileGuid));
        }

        /// <summary>
        /// Unlocks all items locked by an earlier run of this application.
        /// </summary>
        /// <returns>The items async.</returns>
        /// <param name="auctionServiceClient">Auction service client.</param>
        public static async Task UnlockItemsAsync(IAuctionServiceClient auctionServiceClient)
        {
            if (auctionServiceClient == null)
            {
                throw new ArgumentNullException(nameof(auctionServiceClient));
            }

            // Unlock items in each lock file
            var lockFiles = Directory.GetFiles(GetDirectory(), "lockedItems-*.txt");
            foreach (var file in lockFiles)
            {
                try
                {
                    var itemSections = File.ReadAllLines(file)
                        .Select(l => l.Split(';'));
                    foreach (var itemSection in itemSections)
                    {
                        // Lines without a numeric ID are skipped; a line with no ';' throws on the
                        // version read and drops the rest of that file.
                        if (!int.TryParse(itemSection[0], out var itemID)) continue;

                        var item = await auctionServiceClient.GetItemAsync(new AuctionItemBarcode(itemID));

                        // Only items still locked at the version recorded at lock time are
                        // unlocked, so an item changed since the lock is left alone.
                        if (!item.IsLockedForPicking) continue;
                        if (!Guid.TryParse(itemSection[1], out var lockGuid)) continue; // Should never fail because string was built with Guid
                        if (item.Version != lockGuid) continue;

                       // Unlocked one at a time, so an error partway leaves earlier items unlocked
                       // and the later ones locked.
                       await auctionServiceClient.UnlockItemsForPickingByIDAsync(new List<int>() { itemID });
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and the file is still deleted, so a bad file is never
                    // retried.
                    Logger.LogException(new Exception("Failed to process locked items file. Deleting anyways.", e));
                }

                // Deleted whether or not each item was unlocked.
                File.Delete(file);
            }
        }

        private static string GetFilepath(Guid uniqueGuid) => Path.Combine(
            GetDirectory(),
            $"lockedItems-{uniqueGuid}.txt");

        /// <summary>
        /// Lock files live in local app data, so they outlive the session that wrote them.
        /// </summary>
        private static string GetDirectory() => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }
}
