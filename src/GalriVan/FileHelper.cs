using System.IO;

namespace GalriVan
{
    public static class FileHelper
    {
        /// <summary>
        /// Counts the files matching a path that ends in a file pattern ("folder\*.*"); a missing
        /// folder has none.
        /// </summary>
        public static int CountFiles(string pathPattern)
        {
            int split = pathPattern.LastIndexOfAny(new[] { '\\', '/' });
            string folder = split < 0 ? "." : pathPattern.Substring(0, split + 1);
            string pattern = split < 0 ? pathPattern : pathPattern.Substring(split + 1);
            if (!Directory.Exists(folder))
                return 0;
            return Directory.GetFiles(folder, pattern.Length == 0 ? "*" : pattern).Length;
        }
    }
}
