/*
 * Wraps a library block as a plain logic block: the library properties and both library calls
 * forward to the IFLibraryBlock given at construction. ResolveCodedBlock finds the paired coded
 * library block by version GUID through the block candidate finder. It skips the lookup while the
 * coded block is valid and was resolved for the same GUID, and otherwise falls back to the base
 * resolution. CodedVariableNamesHaveDataTypePrefixes picks out library parts by display name.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using NotImplementedException = System.NotImplementedException;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FPlainLibraryBlock : FPlainLogicBlock<IFCodedLibraryBlock>, IFPlainLibraryBlock
    {
        /// <summary>
        /// Version GUID that produced the current CodedBlock. It starts as Guid.Empty, which never
        /// gives a false hit because an empty VersionGuid bypasses the comparison.
        /// </summary>
        Guid m_LastRecentCodedBlockReferenceGuid;
        readonly IFLibraryBlock m_LibraryBlock;
        /// <summary>
        /// Not checked for null; ResolveCodedBlock calls it whenever VersionGuid is non-empty and
        /// the cached coded block cannot be reused.
        /// </summary>
        readonly IBlockCandidateFinder m_BlockCandidateFinder;

        /// <summary>
        /// Display names matched exactly and case-sensitively by
        /// CodedVariableNamesHaveDataTypePrefixes; the list currently has one entry.
        /// </summary>
        readonly IEnumerable<string> m_LibraryBlocksWhichNeedCodedPrefixes = new List<string>{"F_SCA_D"};
   
        public FPlainLibraryBlock(FunctionalBlockData functionalBlockData, IFLibraryBlock libraryBlock, IPlainCodedLinkLogic plainCodedLinkLogic, IBlockCandidateFinder blockCandidateFinder)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            if(libraryBlock == null) throw new ArgumentNullException("libraryBlock");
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

        public string InstructionName { get { return m_LibraryBlock.InstructionName; } }

        public string UniqueLibraryPartName { get { return m_LibraryBlock.UniqueLibraryPartName; } }
        #endregion

        /// <summary>
        /// Example: with VersionGuid A and a valid coded block last resolved for A, the method
        /// returns at once. After VersionGuid changes to B, the finder is asked for the coded-role
        /// library block with GUID B on this block's F-CPU, and on a hit the remembered GUID
        /// becomes B. An empty GUID or a miss goes to the base resolution and leaves the remembered
        /// GUID unchanged.
        /// </summary>
        protected override void ResolveCodedBlock()
        {
            Guid versionGuid = VersionGuid;

            if (!versionGuid.Equals(Guid.Empty)) {
                if (CodedIsValid() && m_LastRecentCodedBlockReferenceGuid.Equals(versionGuid))
                    return;

                // SingleOrDefault gives null for no match and throws InvalidOperationException if
                // several blocks share the GUID. The cast below throws if the match is not an
                // IFCodedLibraryBlock.
                var libraryBlock = m_BlockCandidateFinder
                   .FindLibraryBlockWithGuid(VersionGuid, FBlock.FCpu, BlockMainRole.Coded)
                   .SingleOrDefault();
                if (libraryBlock != null) {
                    m_LastRecentCodedBlockReferenceGuid = versionGuid;
                    CodedBlock = (IFCodedLibraryBlock)libraryBlock;
                    return;
                }
            }
            base.ResolveCodedBlock();
        }

        /// <summary>
        /// True only when LibraryPartDisplayName equals a listed name under default string
        /// equality. For example, "F_SCA_D" gives true, "f_sca_d" gives false, and a null name
        /// gives false.
        /// </summary>
        public bool CodedVariableNamesHaveDataTypePrefixes
        {
            get {
                return m_LibraryBlocksWhichNeedCodedPrefixes.Contains(LibraryPartDisplayName);           
            }
        }
    }
}
