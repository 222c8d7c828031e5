// Stand-in for the maker's CoveNative library: enumerating a folder the way FindFirstFile does,
// from a search path of a folder and a pattern ("C:\Folder\*").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CoveNative.Extensions
{
    public static class NativeExtensions
    {
        public enum EnumerateFileTypes
        {
            Files,
            Directories,
        }

        /// <summary>
        /// One entry found; cFileName is its name without the folder.
        /// </summary>
        public struct WIN32_FIND_DATA
        {
            public string cFileName;
        }

        /// <summary>
        /// The files or the subfolders that match the pattern. With ignoreErrors, a folder that
        /// can't be read gives no entries instead of an exception.
        /// </summary>
        public static IEnumerable<WIN32_FIND_DATA> EnumerateFiles(string searchPath, bool ignoreErrors, EnumerateFileTypes types)
        {
            int split = searchPath.LastIndexOfAny(new[] { '\\', '/' });
            string directory = split < 0 ? "" : searchPath.Substring(0, split);
            if (directory.Length == 0 || directory.EndsWith(":"))
                directory += split < 0 ? "." : searchPath[split].ToString();
            string pattern = searchPath.Substring(split + 1);
            string[] paths;
            try
            {
                paths = types == EnumerateFileTypes.Files ? Directory.GetFiles(directory, pattern) : Directory.GetDirectories(directory, pattern);
            }
            catch (Exception) when (ignoreErrors)
            {
                paths = new string[0];
            }
            return paths.Select(p => new WIN32_FIND_DATA { cFileName = Path.GetFileName(p) });
        }
    }
}
