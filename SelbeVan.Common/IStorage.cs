/*
 * Opens file streams by name and reports whether storage is ready.
 */
using System.IO;

namespace SelbeVan.Common
{
    public interface IStorage
    {
        FileStream GetStorageFileStream(string fileName, FileMode mode, FileAccess access);
        bool IsStorageReady { get; }
    }
}
