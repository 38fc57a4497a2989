/*
 * Mirrors System.IO.FileSystemInfo (names, existence, extension, local and UTC timestamps that can
 * be read or set, Delete and Refresh) so file info can be reached through an interface.
 */
using System;

namespace NORLAFEN.Components.Base.WrappedSystem.IO
{
    public interface IFileSystemInfo
    {
        DateTime LastAccessTimeUtc { get; set; }
        DateTime LastAccessTime { get; set; }
        DateTime CreationTimeUtc { get; set; }
        DateTime CreationTime { get; set; }
        String Extension { get; }
        DateTime LastWriteTime { get; set; }
        String Name { get; }
        Boolean Exists { get; }
        DateTime LastWriteTimeUtc { get; set; }
        String FullName { get; }

        void Delete();
        void Refresh();
    }
}
