/*
 * Records the full paths of files created or deleted in one directory, starting at construction.
 * The watcher's event handlers append to two lists that are never cleared, and callers read them
 * through read-only views of the same lists.
 */
using System.Collections.Generic;
using System.IO;

namespace Zalvira.Biz.Common
{
    public class DirectoryMonitor
    {
        private readonly FileSystemWatcher fileSystemWatcher;

        private readonly List<string> created = new List<string>();

        public IReadOnlyList<string> Created { get { return created; } }

        private readonly List<string> deleted = new List<string>();

        public IReadOnlyList<string> Deleted { get { return deleted; } }

        public DirectoryMonitor(string directory)
        {
            fileSystemWatcher = new FileSystemWatcher
            {
                Path = directory,
                Filter = "*.*",
                EnableRaisingEvents = true
            };

            fileSystemWatcher.Created += (sender, e) => { created.Add(e.FullPath); };
            fileSystemWatcher.Deleted += (sender, e) => { deleted.Add(e.FullPath); };
        }
    }
}
