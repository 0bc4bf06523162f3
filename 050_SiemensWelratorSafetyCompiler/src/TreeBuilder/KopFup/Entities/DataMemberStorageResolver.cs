/*
 * Restores stored references to blocks and data members by looking their names up in a
 * name-to-block table. OldBlockNameTable builds that table on first read from the code block's
 * offline block references and keeps it. ResolveBlock finds a block by name. ResolveDataMember
 * resolves the block first and then walks the stored element identifiers down through the block
 * interface's children. Both methods throw PersistenceException when a name cannot be found. Each
 * method takes the table as an argument, so a caller may pass OldBlockNameTable or a table of its
 * own.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class DataMemberStorageResolver : IDataMemberStorageResolver
    {
        /// <summary>
        /// Stays null until OldBlockNameTable is first read and is never reset afterwards.
        /// </summary>
        private IDictionary<string, IOfflineBlockBase> m_OldBLockNameLookupTable;
        private readonly IBlockReferenceResolver m_BlockReferenceResolver;
        private readonly IFCodeBlock m_CodeBlock;

        public DataMemberStorageResolver(IBlockReferenceResolver blockReferenceResolver, IFCodeBlock codeBlock)
        {
            if (blockReferenceResolver == null)
            {
                throw new ArgumentNullException(nameof(blockReferenceResolver));
            }
            if (codeBlock == null)
            {
                throw new ArgumentNullException(nameof(codeBlock));
            }
            m_BlockReferenceResolver = blockReferenceResolver;
            m_CodeBlock = codeBlock;
        }

        public IDictionary<string, IOfflineBlockBase> OldBlockNameTable
        {
            get
            {
                if (m_OldBLockNameLookupTable == null)
                {
                    // Built only once, so block references that change after the first read are
                    // not reflected in later reads.
                    m_OldBLockNameLookupTable = m_CodeBlock.GetOldBlockNameLookupTable(m_BlockReferenceResolver.GetBlockReferencesFor(m_CodeBlock, BlockReferenceType.Offline), true);
                }
                return m_OldBLockNameLookupTable;
            }
        }

        public IFDataMember ResolveDataMember(IDataMemberStorage dataMember, IDictionary<string, IOfflineBlockBase> oldBlockNameTable)
        {
            // The block's interface is the top-level container in which the first element name is
            // looked up.
            IContainedMembersBase<IFDataMember> currentMemberBase = ResolveBlock(dataMember.Block, oldBlockNameTable).BlockInterface;

            IFDataMember currentMember = null;
            // Each identifier is looked up among the children of the member found so far. For
            // elements "a" then "b", the code takes child "a" of the interface and then child "b"
            // of "a". If a name is missing, the loop stops with currentMember null.
            foreach (var qualifier in dataMember.Elements)
            {
                currentMember = currentMemberBase.GetChildByNameOrDefault(qualifier.Identifier);
                currentMemberBase = currentMember;
                if (currentMember == null)
                {
                    break;
                }
            }

            // currentMember also stays null when Elements is empty, so a reference with no
            // elements throws as well.
            if (currentMember == null)
            {
                throw new PersistenceException("A stored datamember reference '{0}' could not be restored");
            }

            return currentMember;
        }

        public IOfflineBlockBase ResolveBlock(string blockName, IDictionary<string, IOfflineBlockBase> oldBlockNameTable)
        {
            // An unknown name leaves fBlock null, so the check below catches it as well as a name
            // that maps to null.
            IOfflineBlockBase fBlock;
            oldBlockNameTable.TryGetValue(blockName, out fBlock);
            if (fBlock == null)
            {
                throw new PersistenceException("A stored block reference could not be restored");
            }
            return fBlock;
        }
    }
}
