/*
 * Stores and removes know-how-protection information for plain source blocks and their coded
 * system blocks. Storing a plain block persists its content found in the plain source trees, saves
 * the original block name and lookup tables, and passes the block to the functional signature
 * service unless the DDM_IgnorePlainFunctionalSignatureTime developer setting is active. Storing a
 * coded block saves its name, and it saves the plain compile time only when a consistency cache
 * reports plain and coded as consistent. The combined store runs the plain store, then the coded
 * store and the plain finish against one cache. Removal clears the consistency flag, names, lookup
 * tables and compile time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    internal class UserKnowHowProtectionStorageServiceImplementation : IUserKnowHowProtectionStorageService
    {
        private readonly IPlainFunctionalSignatureService m_PlainFunctionalSignatureService;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        /// <summary>
        /// Called by CreatePlainCodedConsistencyCache; the combined store disposes what it returns.
        /// </summary>
        private readonly Func<IPlainCodedConsistencyCache> m_ConsistencyCacheFactory;

        public UserKnowHowProtectionStorageServiceImplementation(
            IPlainFunctionalSignatureService plainFunctionalSignatureService,
            IBlockChangeListener blockChangeListener,
            IFailsafeDevSetting failsafeDevSetting, Func<IPlainCodedConsistencyCache> consistencyCacheFactory)
        {
            if (plainFunctionalSignatureService == null) throw new ArgumentNullException("plainFunctionalSignatureService");
            if (blockChangeListener == null) throw new ArgumentNullException("blockChangeListener");
            if (failsafeDevSetting == null) throw new ArgumentNullException("failsafeDevSetting");
            m_PlainFunctionalSignatureService = plainFunctionalSignatureService;
            m_FailsafeDevSetting = failsafeDevSetting;
            m_ConsistencyCacheFactory = consistencyCacheFactory;
            BlockChangeListener = blockChangeListener;
            // Registers this service with the listener, so the listener holds a reference back to
            // it.
            blockChangeListener.Service = this;
        }

        /// <inheritdoc />
        public IBlockChangeListener BlockChangeListener { get; }

        /// <inheritdoc />
        public void StoreAndFinishKnowHowProtectionInformationPlainAndCoded(IFPlainSourceBlock plainSourceBlock, IFCodedSystemBlock codedSystemBlock, ITreeEnumeration plainTrees)
        {
            if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");
            if (codedSystemBlock == null) throw new ArgumentNullException("codedSystemBlock");
            if (plainTrees == null) throw new ArgumentNullException("plainTrees");
            // Throws when the plain block reports no coded block or its CodedBlock differs
            // from the one passed in.
            if (!plainSourceBlock.HasCodedBlock || plainSourceBlock.CodedBlock != codedSystemBlock) throw new ArgumentOutOfRangeException("plainSourceBlock", " does not match with codedSystemBlock");

            // The plain side is stored before the cache is created. The coded store and the plain
            // finish then share one cache, which the using block disposes even when one of them
            // throws.
            StoreKnowHowProtectionInformationOfPlain(plainSourceBlock, plainTrees);
            using (var plainCodedConsistencyCache = CreatePlainCodedConsistencyCache())
            {
                StoreKnowHowProtectionInformationOfCoded(codedSystemBlock, plainCodedConsistencyCache);
                FinishStoreKnowHowProtectionInformationOfPlain(plainSourceBlock, plainCodedConsistencyCache);
            }
        }

        /// <inheritdoc />
        public void RemoveKnowHowProtectionInformationPlainAndCoded(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");

            RemoveKnowHowProtectionInformationOfPlain(plainSourceBlock);

            // Without a coded block, only the plain side is cleared.
            if (plainSourceBlock.HasCodedBlock)
            {
                RemoveKnowHowProtectionInformationOfCoded(plainSourceBlock.CodedBlock);
            }
        }

        /// <inheritdoc />
        public void RemoveKnowHowProtectionLookuptableFromPlain(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");
            // Cleans only the old block name lookup table; the other stored information is left in
            // place.
            plainSourceBlock.GetFBlock<IFCodeBlock>().CleanupOldBlockNameLookupTable();
        }

        /// <inheritdoc />
        public void StoreKnowHowProtectionInformationOfCoded(IFCodedSystemBlock codedSystemBlock, IPlainCodedConsistencyCache plainCodedConsistencyCache)
        {
            if (codedSystemBlock == null) throw new ArgumentNullException("codedSystemBlock");
            if (plainCodedConsistencyCache == null) throw new ArgumentNullException("plainCodedConsistencyCache");

            // With this setting active, the method returns at once: no name is stored and
            // KhpCompileTimeOfPlain keeps its previous value.
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DDM_IgnorePlainFunctionalSignatureTime)) return;

            // The name is stored whether or not the blocks are consistent.
            StoreOriginalBlockName(codedSystemBlock.FBlock);

            if (plainCodedConsistencyCache.PlainAndCodedStoredConsistent(codedSystemBlock))
            {
                // store information only in consistent cases
                codedSystemBlock.KhpCompileTimeOfPlain = codedSystemBlock.PlainBlock.FBlock.TimeStamps.CompileTime;
            }
            else
            {
                // Resets to DateTime.MinValue, the same value that
                // RemoveKnowHowProtectionInformationOfCoded writes.
                codedSystemBlock.KhpCompileTimeOfPlain = new DateTime();
            }
        }

        /// <inheritdoc />
        public void StoreKnowHowProtectionInformationOfPlains(IEnumerable<IFPlainSourceBlock> plainSourceBlocks, ITreeEnumeration trees)
        {
            if (plainSourceBlocks == null) throw new ArgumentNullException("plainSourceBlocks");
            if (trees == null) throw new ArgumentNullException("trees");

            // Materialized once so that foreach, Any, First and Select below don't each re-run a
            // lazy sequence.
            plainSourceBlocks = plainSourceBlocks as IList<IFPlainSourceBlock> ?? plainSourceBlocks.ToList();

            foreach (var block in plainSourceBlocks)
            {
                // Content persistence and name storage happen for every block even when the
                // developer setting is active; only the signature call below is gated.
                StorePartKnowHowProtectionInformationOfPlain(block, trees);
            }

            // An empty input makes no service call. A non-empty batch makes one call, using the
            // FCpu of the first block for all blocks.
            if (plainSourceBlocks.Any() && !m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DDM_IgnorePlainFunctionalSignatureTime))
            {
                var fCpu = plainSourceBlocks.First().FBlock.FCpu;
                var plainSourceBlockList = plainSourceBlocks.Select(t => t.FBlock).ToList();

                m_PlainFunctionalSignatureService.StoreKnowHowInformation(fCpu, trees, plainSourceBlockList);
            }
        }

        /// <inheritdoc />
        public IPlainCodedConsistencyCache CreatePlainCodedConsistencyCache()
        {
            return m_ConsistencyCacheFactory.Invoke();
        }

        /// <inheritdoc />
        public void StoreKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock, ITreeEnumeration plainTrees)
        {
            if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");
            if (plainTrees == null) throw new ArgumentNullException("plainTrees");

            var plainCodeBlock = StorePartKnowHowProtectionInformationOfPlain(plainSourceBlock, plainTrees);

            if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DDM_IgnorePlainFunctionalSignatureTime))
            {
                // Single-block form of the batched call in
                // StoreKnowHowProtectionInformationOfPlains, gated by the same developer setting.
                m_PlainFunctionalSignatureService.StoreKnowHowInformation(plainCodeBlock.FCpu, plainTrees, new List<IFBlock> { plainCodeBlock });
            }
        }

        /// <inheritdoc />
        public void FinishStoreKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock, IPlainCodedConsistencyCache plainCodedConsistencyCache)
        {
            if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");
            if (plainCodedConsistencyCache == null) throw new ArgumentNullException("plainCodedConsistencyCache");
            // Overwrites the flag with the cache's answer for this plain block, so an inconsistent
            // result sets it to false.
            plainSourceBlock.KhpStoreConsistent = plainCodedConsistencyCache.PlainAndCodedStoredConsistent(plainSourceBlock);
        }

        /// <inheritdoc />
        public void RemoveKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null) throw new ArgumentNullException("plainSourceBlock");
            // The flag is cleared first, then the signature information is invalidated, the stored
            // plain trees are removed, and the names are cleaned last.
            plainSourceBlock.KhpStoreConsistent = false;
            m_PlainFunctionalSignatureService.InvalidateKnowHowInformation(new[] { plainSourceBlock.FBlock });

            plainSourceBlock.FBlock.KnowHowProtectionStorage.PlainTreeStorage.Remove();

            plainSourceBlock.FBlock.CleanOriginalBlockName();
            (plainSourceBlock.FBlock as IFCodeBlock)?.CleanOldOriginalBlockNameLookupTable();
        }

        /// <inheritdoc />
        public void RemoveKnowHowProtectionInformationOfCoded(IFCodedSystemBlock codedSystemBlock)
        {
            if (codedSystemBlock == null) throw new ArgumentNullException("codedSystemBlock");
            codedSystemBlock.FBlock.CleanOriginalBlockName();
            (codedSystemBlock.FBlock as IFCodeBlock)?.CleanOldOriginalBlockNameLookupTable();

            // DateTime.MinValue is the same value the coded store writes when plain and coded are
            // inconsistent.
            codedSystemBlock.KhpCompileTimeOfPlain = new DateTime();
        }

        private void StoreOriginalBlockName(IFBlock fBlock)
        {
            // Copies the current name; for code blocks it also stores the old original block name
            // lookup table.
            fBlock.OriginalBlockName = fBlock.BlockName;
            (fBlock as IFCodeBlock)?.StoreOldOriginalBlockNameLookupTable();
        }

        /// <summary>
        /// Content is persisted first, so a block missing from the trees throws
        /// InvalidOperationException before any name or lookup table is stored. The code block is
        /// returned so the caller can pass it to the signature service.
        /// </summary>
        private IFCodeBlock StorePartKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock, ITreeEnumeration plainTrees)
        {
            var plainCodedBlock = plainSourceBlock.GetFBlock<IFCodeBlock>();

            PersistPlainGlobalDatasOfBlock(plainTrees, plainCodedBlock);

            StoreOriginalBlockName(plainCodedBlock);

            plainCodedBlock.StoreOldBlockNameLookupTable();
            return plainCodedBlock;
        }

        private void PersistPlainGlobalDatasOfBlock(ITreeEnumeration plainTrees, IFCodeBlock plainCodeBlock)
        {
            IPlainSourceBlockContent content;
            if (!plainTrees.TryGetContent(plainCodeBlock, out content)) throw new InvalidOperationException("The content of the block to be know-how-protected, could not be found in any plain source tree");

            content.Persist();
        }
    }
}
