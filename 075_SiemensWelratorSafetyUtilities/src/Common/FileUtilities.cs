using System;
using System.IO;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    public static class FileUtilities
    {
        /// <summary>
        /// Copies into an existing destination, overwriting files of the same name; files already
        /// in the destination that the source lacks stay.
        /// </summary>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            var dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                // Thrown before anything is created, so a bad source leaves the destination
                // untouched.
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (var file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // Deeper levels always recurse with subdirectories included, since the flag is
                    // checked only once per level.
                    CopyDirectory(subdir.FullName, temppath, true);
                }
            }
        }
    }
}
