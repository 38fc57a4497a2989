using System.IO;

namespace NORLAFEN.Components.Utilities
{
    public static class FileUtility
    {
        /// <summary>The path with each '/' and '\' turned into the system's directory separator.</summary>
        public static string ConvertSlashesToSystemSeperatorChar(string path)
        {
            return path.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
