using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Failsafe folder interface<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe NET API</b>
    /// </summary>
    public interface IFolder : IFObject
    {
        /// <summary>
        /// Gets the parent folder element
        /// </summary>
        IFolder ParentFolder { get; }

        /// <summary>
        /// Checks if parent folder exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasParentFolder { get; }

        /// <summary>
        /// Gets a list of failsafe folders
        /// </summary>
        IEnumerable<IFolder> Folders { get;  }

        /// <summary>
        /// Gets a deep list of failsafe folders
        /// </summary>
        IEnumerable<IFolder> FoldersDeep { get; }

        /// <summary>
        /// Gets a list of failsafe blocks
        /// </summary>
        IEnumerable<IFBlock> FailsafeBlocks { get; }

        /// <summary>
        /// Gets a deep list of failsafe blocks
        /// </summary>
        IEnumerable<IFBlock> FailsafeBlocksDeep { get; }

        /// <summary>
        /// Gets a list of all blocks. Including standard blocks
        /// </summary>
        IEnumerable<IOfflineBlockBase> AllBlocks { get; }

        /// <summary>
        /// Gets a deep list of standard blocks
        /// </summary>
        IEnumerable<IStandardBlock> StandardBlocksDeep { get; }

        /// <summary>
        /// Gets a deep list of all blocks. Including standard blocks
        /// </summary>
        IEnumerable<IOfflineBlockBase> BlocksDeep { get; }

        /// <summary>
        /// Gets the containing cpu element
        /// </summary>
        ICpuBase Cpu { get; }

        /// <summary>
        /// Checks if containing cpu exists
        /// </summary>
        /// <returns>true if element exists</returns>
        bool HasCpu { get; }

        /// <summary>
        /// Gets the deep list of device items.
        /// </summary>
        IEnumerable<IFDeviceDataBase> ContainedDevicesDeep { get; }

        /// <summary>
        /// Gets the folder level
        /// </summary>
        int FolderLevel { get; }

        /// <summary>
        /// Gets the containing folders from root to leaf as list
        /// </summary>
        IList<string> LocationHierarchy { get; }

        /// <summary>
        /// Check if this folder is of failsafe project tree folder type
        /// </summary>
        /// <param name="failsafeProgramFolderType"></param>
        bool IsOfType(FailsafeProgramFolderType failsafeProgramFolderType);

        /// <summary>
        /// Check if object is located inside a failsafe folder
        /// </summary>
        /// <param name="folderType">Type of folder</param>
        /// <returns>true if object is located below an failsafe folder</returns>
        bool IsInsideFolder(FailsafeProgramFolderType folderType);

        /// <summary>Determines if the folder is bellow a swunit aka swunitroot aka cpx</summary>
        /// <returns>A function swinit of container if searching</returns>
        ISwUnit ContainingSwUnit { get; }

        /// <summary>Check <see cref="ContainingSwUnit"/> for null because swunit is optional</summary>
        bool HasContainingSwUnit { get; }
    }
}
