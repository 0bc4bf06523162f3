/*
 * Represents a library block that is its own coded and plain block. HasCodedBlock and
 * HasPlainBlock are always true, and both counterpart properties return this same instance. The
 * library members forward to the IFLibraryBlock given at construction, which must not be null.
 * Only CpuComBlockDescriptor is stored in this object itself.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FCpuComBlock : FFrameLogicBlock, IFCpuComBlock
    {
        readonly IFLibraryBlock m_LibraryBlock;

        public FCpuComBlock(FunctionalBlockData functionalBlockData, IFLibraryBlock libraryBlock) : base(functionalBlockData)
        {
            if (libraryBlock == null) throw new ArgumentNullException("libraryBlock");
            m_LibraryBlock = libraryBlock;
        }

        #region IFBlock member
        public bool HasCodedBlock { get { return true; } }
        /// <summary>
        /// Returning this means a caller who moves from this block to its coded or plain
        /// counterpart, and back, always ends up on the same object.
        /// </summary>
        public IFCodedBlock CodedBlock { get { return this; } }
        public void InvalidateLinks() { }
        #endregion

        #region IFPlainBlock members
        public bool HasPlainBlock { get { return true; } }
        public IFPlainBlock PlainBlock { get { return this; } }
        #endregion

        #region IFLibraryBlock members (dummy)
        /// <summary>
        /// Each member below reads the wrapped library block on every call; no value is cached
        /// here.
        /// </summary>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass DestinationType
        {
            get { return m_LibraryBlock.DestinationType; }
        }
        public bool HasDestinationType { get { return m_LibraryBlock.HasDestinationType; } }
        public bool HasSourceType { get { return m_LibraryBlock.HasSourceType; } }
        public Guid TypeGuid { get { return m_LibraryBlock.TypeGuid; } }
        public bool IsPlcLibElement { get { return m_LibraryBlock.IsPlcLibElement; } }
        public string LibraryPartDisplayName { get { return m_LibraryBlock.LibraryPartDisplayName; } }
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass SourceType { get { return m_LibraryBlock.SourceType; } }
        public Guid VersionGuid { get { return m_LibraryBlock.VersionGuid; } }
        public Guid LibraryGuid { get { return m_LibraryBlock.LibraryGuid; } }

        public string OriginalPartName { get { return m_LibraryBlock.OriginalPartName; } }

        /// <summary>
        /// Held only by this object and not forwarded to the library block; it returns whatever a
        /// caller last assigned.
        /// </summary>
        public FCpuComBlockDescriptor CpuComBlockDescriptor { get; set; }

        public IFailsafeLibraryInstruction GetFailsafeLibraryInstruction()
        {
            return m_LibraryBlock.GetFailsafeLibraryInstruction();
        }

        public IOfflineBlockBase GetFomBlockInProjectLib()
        {
            return m_LibraryBlock.GetFomBlockInProjectLib();
        }

        public string InstructionName { get { return m_LibraryBlock.InstructionName; } }

        public string UniqueLibraryPartName { get { return m_LibraryBlock.UniqueLibraryPartName; } }
        #endregion region
    }
}
