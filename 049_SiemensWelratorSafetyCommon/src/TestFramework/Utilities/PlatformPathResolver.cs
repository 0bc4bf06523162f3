namespace Siemens.Welrator.Safety.Common.TestFramework.Utilities
{
    using System;
    using System.IO;

    /// <summary>
    /// Resolves the folders of the development branch the tools run in: its source folder "src" (the branch
    /// folder is its parent, e.g. D:\Branch\src\S7F\...) and the test folders beside it (Branch\Test\area).
    /// </summary>
    public static class PlatformPathResolver
    {
        private const string SrcFolderName = "src";
        private const string TestFolderName = "Test";

        /// <summary>
        /// Walks up from the folder of the running program: the first folder named "src", or the first that
        /// holds a "src" folder, gives it. False when no such folder is found.
        /// </summary>
        public static bool TryResolveSrcFolder(out DirectoryInfo srcFolder)
        {
            for (var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                if (string.Equals(folder.Name, SrcFolderName, StringComparison.OrdinalIgnoreCase))
                {
                    srcFolder = folder;
                    return true;
                }

                var child = new DirectoryInfo(Path.Combine(folder.FullName, SrcFolderName));
                if (child.Exists)
                {
                    srcFolder = child;
                    return true;
                }
            }

            srcFolder = null;
            return false;
        }

        /// <summary> The test folder of an area (e.g. "Library"): Test\area in the branch folder. </summary>
        public static string GetBaseTestFolder(string area)
        {
            DirectoryInfo srcFolder;
            if (!TryResolveSrcFolder(out srcFolder) || srcFolder.Parent == null)
            {
                throw new InvalidOperationException("The source path could not be resolved!");
            }

            return Path.Combine(srcFolder.Parent.FullName, TestFolderName, area);
        }
    }
}
