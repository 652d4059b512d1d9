/*
 * Builds a file path from a new dash-free GUID and the given extension inside a directory,
 * creating the directory first if asked; disposing deletes that file only when requested.
 */
using System;
using System.IO;

namespace Zalvira.UI.Auction
{
    /// <summary>
    /// A uniquely named file path in a folder, optionally deleted again on dispose.
    /// </summary>
    public sealed class TemporaryFile : IDisposable
    {
        private readonly bool deleteOnDispose;

        public TemporaryFile(bool createDirectory, bool deleteOnDispose, string extension, string directory)
        {
            this.deleteOnDispose = deleteOnDispose;
            if (createDirectory)
                Directory.CreateDirectory(directory);
            // Only the name is chosen here; no file is created at this path.
            FullPath = Path.Combine(directory, $"{Guid.NewGuid():N}.{extension}");
        }

        public string FullPath { get; }

        public void Dispose()
        {
            // A missing file is skipped, so disposing works even if nothing was written.
            if (deleteOnDispose && File.Exists(FullPath))
                File.Delete(FullPath);
        }
    }
}
