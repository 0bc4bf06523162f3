/*
 * Frame logic block that also acts as a library block. Every library member here, including type
 * information, GUIDs, names and the two lookup methods, is forwarded to the wrapped
 * IFLibraryBlock. It adds no state or logic of its own, so all results and any exceptions come
 * from the wrapped library block.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FrameLibraryBlock : FFrameLogicBlock, IFFrameLibraryBlock
    {
        /// <summary>
        /// Sole target of all forwarding; the constructor rejects null, so no member needs its own
        /// check.
        /// </summary>
        private readonly IFLibraryBlock m_LibraryBlock;

        public FrameLibraryBlock(FunctionalBlockData functionalBlockData, IFLibraryBlock libraryBlock) : base (functionalBlockData)
        {
            if (libraryBlock == null) throw new ArgumentNullException("libraryBlock");
            m_LibraryBlock = libraryBlock;
        }

        /// <summary>
        /// HasDestinationType and HasSourceType are forwarded separately, so callers can test them
        /// before reading DestinationType or SourceType.
        /// </summary>
        public TypeClass DestinationType { get { return m_LibraryBlock.DestinationType; } }
        public bool HasDestinationType { get { return m_LibraryBlock.HasDestinationType; } }
        public bool HasSourceType { get { return m_LibraryBlock.HasSourceType; } }
        public Guid TypeGuid { get { return m_LibraryBlock.TypeGuid; } }
        public bool IsPlcLibElement { get { return m_LibraryBlock.IsPlcLibElement; } }
        public string LibraryPartDisplayName { get { return m_LibraryBlock.LibraryPartDisplayName; } }
        public TypeClass SourceType { get { return m_LibraryBlock.SourceType; } }
        public Guid VersionGuid { get { return m_LibraryBlock.VersionGuid; } }
        public Guid LibraryGuid { get { return m_LibraryBlock.LibraryGuid; } }
        public string OriginalPartName { get { return m_LibraryBlock.OriginalPartName; } }
        public string InstructionName { get { return m_LibraryBlock.InstructionName; } }
        public string UniqueLibraryPartName { get { return m_LibraryBlock.UniqueLibraryPartName; } }

        /// <summary>
        /// Passes straight through without caching, so each call asks the wrapped block again.
        /// </summary>
        public IFailsafeLibraryInstruction GetFailsafeLibraryInstruction()
        {
            return m_LibraryBlock.GetFailsafeLibraryInstruction();
        }

        public IOfflineBlockBase GetFomBlockInProjectLib()
        {
            return m_LibraryBlock.GetFomBlockInProjectLib();
        }
    }
}
