/*
 * Wraps a library block as a coded logic block: the library properties and both library calls
 * forward to the IFLibraryBlock given at construction, while the base class supplies the
 * coded-block behavior. ResolvePlainBlock changes how the paired plain block is found. It looks
 * the block up by version GUID through the block candidate finder and remembers the GUID it last
 * resolved. It falls back to the base resolution when there is no version GUID or no candidate
 * matches.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FCodedLibraryBlock : FCodedLogicBlock<IFPlainLibraryBlock>, IFCodedLibraryBlock
    {
        /// <summary>
        /// Version GUID that produced the current PlainBlockReference. It starts as Guid.Empty,
        /// which can never cause a false cache hit, because an empty VersionGuid skips the cache
        /// check entirely.
        /// </summary>
        Guid m_LastRecentPlainBlockReferenceGuid;
        readonly IFLibraryBlock m_LibraryBlock;
        /// <summary>
        /// Not checked for null, so it must be set whenever VersionGuid can be non-empty, since
        /// ResolvePlainBlock then calls it.
        /// </summary>
        readonly IBlockCandidateFinder m_BlockCandidateFinder;

        public FCodedLibraryBlock(FunctionalBlockData functionalBlockData, IFLibraryBlock libraryBlock, IPlainCodedLinkLogic plainCodedLinkLogic, IBlockCandidateFinder blockCandidateFinder)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            if (libraryBlock == null) throw new ArgumentNullException("libraryBlock");
            m_LibraryBlock = libraryBlock;
            m_BlockCandidateFinder = blockCandidateFinder;
        }

        #region ILibraryBlock members
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass DestinationType { get { return m_LibraryBlock.DestinationType; } }

        public bool HasDestinationType { get { return m_LibraryBlock.HasDestinationType; } }

        public bool HasSourceType { get { return m_LibraryBlock.HasSourceType; } }

        public Guid TypeGuid { get { return m_LibraryBlock.TypeGuid; } }

        public bool IsPlcLibElement { get { return m_LibraryBlock.IsPlcLibElement; } }

        public string LibraryPartDisplayName { get { return m_LibraryBlock.LibraryPartDisplayName; } }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass SourceType { get { return m_LibraryBlock.SourceType; } }

        public Guid VersionGuid { get { return m_LibraryBlock.VersionGuid; } }
        public Guid LibraryGuid { get { return m_LibraryBlock.LibraryGuid; } }

        public string OriginalPartName { get { return m_LibraryBlock.OriginalPartName; } }

        public IFailsafeLibraryInstruction GetFailsafeLibraryInstruction()
        {
            return m_LibraryBlock.GetFailsafeLibraryInstruction();
        }

        public IOfflineBlockBase GetFomBlockInProjectLib()
        {
            return m_LibraryBlock.GetFomBlockInProjectLib();
        }
        string m_OriginalNameOfInstructionParent;
        /// <summary>
        /// Reads InstructionName once and keeps it, so later changes on the library block do not
        /// show here, unlike InstructionName below. A null result is not kept and is read again on
        /// the next access.
        /// </summary>
        public string OriginalNameOfInstructionParent
        {
            get
            {
                if (m_OriginalNameOfInstructionParent == null) 
                    m_OriginalNameOfInstructionParent = m_LibraryBlock.InstructionName;

                return m_OriginalNameOfInstructionParent;
            }
        }
        
        public string InstructionName { get { return m_LibraryBlock.InstructionName; } }

        public string UniqueLibraryPartName { get { return m_LibraryBlock.UniqueLibraryPartName; } }

        #endregion

        /// <summary>
        /// Example: with VersionGuid A and a valid plain block last resolved for A, nothing
        /// changes. If VersionGuid becomes B, the finder is asked for the plain-role library block
        /// with GUID B on this block's F-CPU, and on a hit the remembered GUID becomes B.
        /// </summary>
        protected override void ResolvePlainBlock()
        {
            Guid versionGuid = VersionGuid;

            if (!versionGuid.Equals(Guid.Empty)) {
                if (PlainIsValid() && m_LastRecentPlainBlockReferenceGuid.Equals(versionGuid))
                    return;

                // SingleOrDefault gives null for no match and throws InvalidOperationException for
                // more than one. The cast below throws if the found block is not an
                // IFPlainLibraryBlock.
                var libraryBlock = m_BlockCandidateFinder
                   .FindLibraryBlockWithGuid(versionGuid, FBlock.FCpu, BlockMainRole.Plain)
                   .SingleOrDefault();
                if (libraryBlock != null)
                {
                    m_LastRecentPlainBlockReferenceGuid = versionGuid;
                    PlainBlockReference = (IFPlainLibraryBlock)libraryBlock;
                    return;
                }
            }
            // Reached for an empty VersionGuid or when no candidate was found; the remembered GUID
            // stays as it was.
            base.ResolvePlainBlock();
        }
    }
}
