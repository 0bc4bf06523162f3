/*
 * Wraps a library block as a plain logic block paired with a coded system block. The library
 * properties and both library calls forward to the IFLibraryBlock given at construction. Unlike
 * the plain library block, it takes no candidate finder and does not override coded-block
 * resolution, so the coded counterpart is found only by the base class logic.
 */
using System;
using System.Diagnostics.Contracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using NotImplementedException = System.NotImplementedException;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FPlainLibrarySourceBlock : FPlainLogicBlock<IFCodedSystemBlock>, IFPlainLibrarySourceBlock
    {
        /// <summary>
        /// Set once in the constructor and never reassigned; each library member reads through it
        /// on every call.
        /// </summary>
        readonly IFLibraryBlock m_LibraryBlock;

        public FPlainLibrarySourceBlock(FunctionalBlockData functionalBlockData, IFLibraryBlock libraryBlock, IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            // The null check makes every forwarding member below safe to call without its own
            // guard.
            if (libraryBlock == null) throw new ArgumentNullException("libraryBlock");
            m_LibraryBlock = libraryBlock;
        }

        #region ILibraryBlock members
        /// <summary>
        /// Values come from the wrapped block at the moment of each call, so nothing here goes
        /// stale when the library block changes.
        /// </summary>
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

        #region IFPlainLibrarySourceBlock members

        public bool KhpStoreConsistent
        {
            get { throw new NotImplementedException(); }

            set
            {
                throw new NotImplementedException();
            }
        }

        public bool IsUserKnowProtectedStoredConsistent
        {
            get { throw new NotImplementedException(); }
        }

        public uint LocalDataByteSize {
            get {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion
    }
}
