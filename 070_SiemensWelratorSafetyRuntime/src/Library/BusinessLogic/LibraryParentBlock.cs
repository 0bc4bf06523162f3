/*
 * Pairs a block extension with the failsafe library instruction it was derived from. It exposes
 * the instruction's sub-minor version for version checks and a "block name:instruction name"
 * string for display. The constructor rejects null for both arguments, so neither stored reference
 * is null.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class LibraryParentBlock : ILibraryParentBlock
    {
        private readonly IFailsafeLibraryInstruction m_FailsafeLibraryInstruction;

        public LibraryParentBlock(IFBlockExtension childBlock, IFailsafeLibraryInstruction failsafeLibraryInstruction)
        {
            if (childBlock == null)
            {
                throw new ArgumentNullException(nameof(childBlock));
            }

            if (failsafeLibraryInstruction == null)
            {
                throw new ArgumentNullException(nameof(failsafeLibraryInstruction));
            }

            DerivedBlock = childBlock;
            m_FailsafeLibraryInstruction = failsafeLibraryInstruction;
        }

        public IFBlockExtension DerivedBlock { get; }

        /// <summary>
        /// Read from the instruction on every access rather than captured at construction.
        /// </summary>
        public int SubMinorVersion => m_FailsafeLibraryInstruction.SubMinorVersion;

        public override string ToString()
        {
            return $"{DerivedBlock.FBlock.BlockName}:{m_FailsafeLibraryInstruction.OriginalName}";
        }
    }
}
