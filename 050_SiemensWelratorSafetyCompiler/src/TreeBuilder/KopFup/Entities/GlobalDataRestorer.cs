/*
 * Rebuilds the global accesses of a know-how protected plain block from its stored tree instead of
 * from source. Load accepts only plain blocks that are user know-how protected and locked. The
 * restore creates the result data and loads the stored tree. Block, memory and periphery restorers
 * then fill the data in that order, sharing one data member storage resolver, and the stored
 * input/output access types are copied last. The content's StoredInconsistent flag tells callers
 * whether the restore completed.
 */
using System;

using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class GlobalDataRestorer : IGlobalDataRestorer
    {
        private readonly ICoverCache m_CoverCache;
        private readonly IBlockReferenceResolver m_BlockReferenceResolver;
        private readonly IKopFupBlFactory m_KopFupBlFactory;
        /// <summary>
        /// Replaced on every restore, so it holds the resolver for the block restored last.
        /// </summary>
        private IDataMemberStorageResolver m_DataMemberStorageResolver;

        public GlobalDataRestorer(ICoverCache coverCache, IBlockReferenceResolver blockReferenceResolver, IKopFupBlFactory kopFupBlFactory)
        {
            m_CoverCache = coverCache ?? throw new ArgumentNullException(nameof(coverCache));
            m_BlockReferenceResolver = blockReferenceResolver ?? throw new ArgumentNullException(nameof(blockReferenceResolver));
            m_KopFupBlFactory = kopFupBlFactory ?? throw new ArgumentNullException(nameof(kopFupBlFactory));
        }

        public IPlainGlobalAccesses Load(IPlainSourceBlockContent content)
        {
            // Any other block is rejected with an exception, including a plain block that is not
            // both protected and locked.
            if (IsPlainBlockUserKnowHowProtected(content.FPlainSourceBlock.FBlock))
            {
                return RestoreGlobalAccessesFromStorage(content);
            }
            else
            {
                throw new InvalidOperationException("Tried to RestoreGlobalAccessesFromStorage from not knowhowprotected block");
            }
        }

        private IPlainGlobalAccesses RestoreGlobalAccessesFromStorage(IPlainSourceBlockContent content)
        {
            var fBlock = content.FPlainSourceBlock.FBlock;
            // Created before the try, so callers get this data object even when the stored tree
            // cannot be read. The cast requires the block to be a code block.
            var globalAccessesData = m_KopFupBlFactory.CreatePlainGlobalAccessesVisitorData((IFCodeBlock)fBlock, m_CoverCache);

            // The content is flagged inconsistent up front, so a PersistenceException leaves the
            // flag set; only reaching the end of the try clears it.
            content.StoredInconsistent = true;
            try
            {
                var storedTree = fBlock.KnowHowProtectionStorage.PlainTreeStorage.Load();
                m_DataMemberStorageResolver = m_KopFupBlFactory.CreateDataMemberStorageResolver(m_BlockReferenceResolver, (IFCodeBlock)content.FPlainSourceBlock.FBlock);
                m_KopFupBlFactory.CreateBlockAccessRestorer().Restore(content, storedTree.BlockAccesses, globalAccessesData, m_DataMemberStorageResolver);
                m_KopFupBlFactory.CreateMemoryAccessRestorer(fBlock.FCpu).Restore(content, storedTree.MemoryAccesses, globalAccessesData, m_DataMemberStorageResolver);
                m_KopFupBlFactory.CreatePeripheryAccessRestorer(fBlock.FCpu, m_CoverCache).Restore(content, storedTree.PeripheryAccesses, globalAccessesData, m_DataMemberStorageResolver);

                foreach (var inputOutputAccessTypes in storedTree.StoredInputOutputAccesTypes)
                {
                    globalAccessesData.StoredInputOutputAccessTypes.Add(inputOutputAccessTypes.Key, inputOutputAccessTypes.Value);
                }

                content.StoredInconsistent = false;
            }
            catch (PersistenceException)
            {
                // A PersistenceException, such as a periphery restorer's failed module match, ends
                // the restore. The partly filled data is returned with the flag set, while other
                // exception types propagate.
                content.StoredInconsistent = true;
            }

            return globalAccessesData;
        }

        private bool IsPlainBlock(IFBlock fBlock)
        {
            return fBlock.FBlockExtension is IFPlainBlock;
        }

        private bool IsPlainBlockUserKnowHowProtected(IFBlock fBlock)
        {
            // The short-circuit means the protection flag is read only for plain block extensions.
            return IsPlainBlock(fBlock) && fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
        }
    }
}
