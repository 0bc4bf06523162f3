using System.Security.AccessControl;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Provides methods for access rights checks on file system/folders.
    /// </summary>
    interface IAccessRightHelper
    {
        /// <summary>
        /// Checks if the user has read access for the given path
        /// </summary>
        /// <param name="path">relative or full path to existing folder or file</param>
        /// <returns>true, if read access is allowed, otherwise false</returns>
        bool HasReadAccess(string path);

        /// <summary>
        /// Checks if the user has write access for the given path
        /// </summary>
        /// <param name="path">relative or full path to existing folder or file</param>
        /// <returns>true, if write access is allowed, otherwise false</returns>
        bool HasWriteAccess(string path);

        /// <summary>
        /// Checks if the user has read and write access for the given path
        /// </summary>
        /// <param name="path">relative or full path to existing folder or file</param>
        /// <returns>true, if read and write access is allowed, otherwise false</returns>
        bool HasReadWriteAccess(string path);

        /// <summary>
        /// Checks if the user has delete access for the given path
        /// </summary>
        /// <param name="path">relative or full path to existing folder or file</param>
        /// <returns>true, if delete access is allowed, otherwise false</returns>
        bool HasDeleteAccess(string path);

        /// <summary>
        /// Checks if the specified access right rights are given for the current user and the given path
        /// </summary>
        /// <param name="path">relative or full path to existing folder or file</param>
        /// <param name="fileSystemRight">the rights to check</param>
        /// <returns>true, if the given rights are allowed, otherwise false</returns>
        bool HasAccess(string path, FileSystemRights fileSystemRight);

        /// <summary>
        /// Is file used by another process
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>true, if the file is used by another process, otherwise false.</returns>
        bool IsFileInUse(string path);
    }
}
