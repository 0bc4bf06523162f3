/*
 * Extends a folder with named sub-folders for safety compiler blocks, safety resources, I/O,
 * communication and OPC data blocks, and system blocks. It also gives a combined list of safety
 * folders and a flag for whether a safety program is present.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents the program block folder of a device.
    /// </summary>
    public interface IProgramFolder : IFolder
    {
        IFolder SafetyCompilerBlocksFolder { get; }

        IFolder SafetyResourcesFolder { get; }

        IFolder SafetyIoDataBlocksFolder { get; }

        IFolder SafetyCommDataBlocksFolder { get; }

        IFolder SafetyOpcDataBlocksFolder { get; }

        IEnumerable<IFolder> AllSafetyFolders { get; }

        IFolder SystemBlocksFolder { get; }

        /// <summary>
        /// Moves the given F-blocks into the folder selected by a FailsafeProgramFolderType value.
        /// </summary>
        void MoveBlocksToFolder(IEnumerable<IFBlock> fBlocks, FailsafeProgramFolderType destination);

        bool ContainsSafetyProgram { get; }
    }
}
