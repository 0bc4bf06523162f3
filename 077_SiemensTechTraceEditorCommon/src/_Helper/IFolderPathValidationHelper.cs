namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Helper methods for validating file paths.
    /// </summary>
    interface IFolderPathValidationHelper
    {
        /// <summary>
        /// Defines whether the absolute file path is valid.
        /// Validation rules are:
        /// 1. Total path length is not exceeded
        /// 2. The path does not use any characters which are not allowed
        /// </summary>
        /// <param name="folderPath">file path which shall be checked</param>
        /// <returns>true, if the file path is valid</returns>
        bool IsValid(string folderPath);

        /// <summary>
        /// Defines whether the passed file path has a valid string length.
        /// To determine the validy only the lenght is checked, weither or not this string is 
        /// a valid path is not checked. 
        /// </summary>
        /// <param name="folderPath">Folder path</param>
        /// <returns>true, if the file path has valid absolute file path length, otherwise false</returns>
        bool HasValidStringLength(string folderPath);

        /// <summary>
        /// check if write access is forbiden for a path
        /// </summary>
        /// <param name="folderPath">the path</param>
        /// <returns>true if read only</returns>
        bool IsFolderPathReadWriteProtected(string folderPath);

        /// <summary>
        /// Checks whether the given folder path with the given file name prefix is valid.
        /// Validation rules are:
        /// 1. Folderpath is not longer than 255 Character
        /// 2. Folderpath including file name prefix is not longer than 255 Characters
        /// 3. Folderpath and directory are valid
        /// </summary>
        /// <param name="folderPath">Folder path</param>
        /// <param name="fileNamePrefixLength">length of file name prefix</param>
        /// <returns>true, if the folder path is valid</returns>
        bool IsValid(string folderPath, int fileNamePrefixLength);

        /// <summary>
        /// Checks whether the given folder path with the given file name prefix provides enough space for specific folders which are configurable.
        /// </summary>
        /// <param name="folderPath">Folder path</param>
        /// <param name="fileNamePrefixLength">length of file name prefix</param>
        /// <returns>true, if the file path length is valid</returns>
        bool IsFilePathLengthValid(string folderPath, int fileNamePrefixLength);

        /// <summary>
        /// Calculate the long path of a short path. If the short path is valid, it does not equal the long path.
        /// The long path is calculation is done internally by the Windows OS.
        /// </summary>
        /// <param name="shortPath">Short path</param>
        /// <returns>Long path</returns>
        string GetLongPath(string shortPath);

        /// <summary>
        /// Adds the long path prefix (\\?\) to a given folderpath.
        /// </summary>
        /// <param name="path">Folder path</param>
        /// <returns>Path with long path prefix</returns>
        string AddLongPathPrefix(string path);

        /// <summary>
        /// Removes the long path prefix from a given path.
        /// </summary>
        /// <param name="path">Folder path with prefix</param>
        /// <returns>Path without long path prefix</returns>
        string RemoveLongPathPrefix(string path);
    }
}
