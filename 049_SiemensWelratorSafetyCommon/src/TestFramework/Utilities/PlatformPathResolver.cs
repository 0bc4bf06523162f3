using System;
using System.IO;

namespace Siemens.Welrator.Safety.Common.TestFramework.Utilities
{
    /// <summary>
    /// Resolves the folders of the development branch the program runs from: the branch folder holds the source
    /// folder "src" (its parent is the branch, whose server path and name the callers take).
    /// </summary>
    public static class PlatformPathResolver
    {
        private const string SrcFolderName = "src";

        /// <summary>
        /// Walks up from the folder of the running program: the first folder named "src", or the first that holds a
        /// folder "src", gives the source folder. False when the program does not run inside a branch.
        /// </summary>
        public static bool TryResolveSrcFolder(out DirectoryInfo srcFolder)
        {
            for (var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); directory != null; directory = directory.Parent)
            {
                if (string.Equals(directory.Name, SrcFolderName, StringComparison.OrdinalIgnoreCase))
                {
                    srcFolder = directory;
                    return true;
                }

                var child = new DirectoryInfo(Path.Combine(directory.FullName, SrcFolderName));
                if (child.Exists)
                {
                    srcFolder = child;
                    return true;
                }
            }

            srcFolder = null;
            return false;
        }
    }
}
