// Stand-in for the host framework: Siemens.Automation.Basics.FileService class FilePath, a path relative to one of the
// folders of the file service (see FileServiceStrategy); FullPath is where it lies on this machine.
using System;
using System.IO;

namespace Siemens.Automation.Basics.FileService
{
    public sealed class FilePath
    {
        private FilePath(FileServiceStrategy strategy, string relativePath)
        {
            Strategy = strategy;
            RelativePath = relativePath;
        }

        public static FilePath CreateFilePath(FileServiceStrategy strategy, string relativePath)
        {
            if (relativePath == null)
            {
                throw new ArgumentNullException(nameof(relativePath));
            }
            return new FilePath(strategy, relativePath);
        }

        public FileServiceStrategy Strategy { get; }

        public string RelativePath { get; }

        public string FullPath => Path.Combine(GetFolder(Strategy), ToLocalPath(RelativePath));

        public override string ToString() => FullPath;

        internal static string GetFolder(FileServiceStrategy strategy)
        {
            switch (strategy)
            {
                case FileServiceStrategy.AllUsers:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                default:
                    return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>The paths are written with backslashes; here they take the separator of the machine.</summary>
        internal static string ToLocalPath(string relativePath)
        {
            return relativePath.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
        }
    }
}
