/*
 * Lets derived categories assign a load behavior to each block definition in a list, working
 * through the load description held by the shared load service data. For each definition, it first
 * looks in that description for an entry with the same online block type and number, and reuses
 * that entry's behavior. If there is no match, it asks the description to add a load instruction
 * (for an offline block) or a delete instruction (for an online block), and stores the behavior
 * the description returns. Derived classes supply the default behavior and the Create and
 * RetrieveBlockCreationData members, and they read the flag that the loop sets.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class CategoryBase : ICategoryBase
    {
        /// <summary>
        /// Used only to read the block number and block type of an offline block, so it can be
        /// matched against the existing definitions.
        /// </summary>
        private readonly IFailsafeBasicBlockLogic m_BlockHandler;
        protected readonly ILoadServiceBLFactory m_DownloadServiceBlFactory;

        /// <summary>
        /// AddLoadInstructionsToDownloadDescription sets this to true once it has processed at
        /// least one definition. An empty list leaves it unchanged.
        /// </summary>
        public abstract bool LoadInstructionsAvailable { get; protected set; }

        /// <summary>
        /// Behavior that GetLoadBehaviorType returns for offline blocks, unless a selective or
        /// consistent download turns an unselected block into DoNothing.
        /// </summary>
        protected abstract S7DownloadInstructionLoadBehaviorType LoadBehavior { get; }

        protected CategoryBase(ILoadServiceData loadServiceData,
            ILoadMessageGenerator loadMessageGenerator, ILoadServiceBLFactory downloadFactory,
            IFailsafeBasicBlockLogic fBasicBlockLogic)
        {
            this.LoadServiceData = loadServiceData;
            this.LoadMessageGenerator = loadMessageGenerator;
            m_DownloadServiceBlFactory = downloadFactory;
            m_BlockHandler = fBasicBlockLogic;
        }

        protected ILoadServiceData LoadServiceData { get; }
        protected ILoadMessageGenerator LoadMessageGenerator { get; }

        public abstract void Create(IList<DownloadBlockDefinition> fCategoryBlockDefinitions);
        
        /// <summary>
        /// Updates the caller's list in place. Every element gets a LoadBehavior, taken either from
        /// a matching entry that already exists or from a newly added instruction. Each element
        /// then goes back into the same slot.
        /// </summary>
        protected void AddLoadInstructionsToDownloadDescription(IList<DownloadBlockDefinition> fCategoryBlockDefinitions)
        {
            for (int i = 0; i < fCategoryBlockDefinitions.Count; i++)
            {
                DownloadBlockDefinition blockDefinition = fCategoryBlockDefinitions[i];

                S7DownloadInstructionLoadBehaviorType loadInstruction;
                // An existing match wins, so a block that is already described keeps its behavior
                // and gets no second instruction.
                if (TryGetLoadBehavior(blockDefinition, out loadInstruction))
                {
                    blockDefinition.LoadBehavior = loadInstruction;
                }
                else
                {
                    blockDefinition.LoadBehavior = blockDefinition.IsOfflineBlock
                                                       ? AddLoadInstructionForOfflineBlock(blockDefinition)
                                                       : AddLoadInstructionForOnlineBlock(blockDefinition);
                }

                // Removing and reinserting at the same index keeps the count and order unchanged,
                // so the loop index stays valid and the definition stays in its original slot.
                fCategoryBlockDefinitions.RemoveAt(i);
                fCategoryBlockDefinitions.Insert(i, blockDefinition);

                LoadInstructionsAvailable = true;
            }
        }

        public abstract IList<DownloadBlockDefinition> RetrieveBlockCreationData();

        /// <summary>
        /// Matches only on block type and number, and the first match in the load description wins.
        /// For an offline block, both values come from the block handler. For an online block, they
        /// come from the definition's online fields.
        /// </summary>
        private bool TryGetLoadBehavior(DownloadBlockDefinition dbdF, out S7DownloadInstructionLoadBehaviorType loadBehavior)
        {
            int blockNumber;
            BlockClass blockType;

            if (dbdF.IsOfflineBlock)
            {
                blockNumber = m_BlockHandler.GetBlockNumber(dbdF.OfflineBlock);
                blockType = m_BlockHandler.GetBlockType(dbdF.OfflineBlock);
            }
            else
            {
                blockNumber = dbdF.OnlineBlockNumber;
                blockType = dbdF.OnlineBlockType;
            }

            foreach (DownloadBlockDefinition dbd in this.LoadServiceData.FailsafeLoadDescription.DownloadBlockDefinitions)
            {
                if (blockType == dbd.OnlineBlockType && blockNumber == dbd.OnlineBlockNumber)
                {
                    loadBehavior = dbd.LoadBehavior;
                    return true;
                }
            }

            // Callers ignore this enum default whenever the method returns false.
            loadBehavior = new S7DownloadInstructionLoadBehaviorType();
            return false;
        }

        /// <summary>
        /// Overwrite is downgraded to Load when the load connection has a card reader slot. The
        /// instruction is added with linkIn set to false. The method returns the behavior the
        /// description reports, which is not necessarily the one requested.
        /// </summary>
        private S7DownloadInstructionLoadBehaviorType AddLoadInstructionForOfflineBlock(DownloadBlockDefinition blockDefinition)
        {
            S7DownloadInstructionLoadBehaviorType loadBehaviorType = GetLoadBehaviorType(blockDefinition);

            if (this.LoadServiceData.LoadConnection.CardReaderSlot != null &&
                loadBehaviorType == S7DownloadInstructionLoadBehaviorType.Overwrite)
            {
                loadBehaviorType = S7DownloadInstructionLoadBehaviorType.Load;
            }

            return this.LoadServiceData.FailsafeLoadDescription.AddLoadInstruction(blockDefinition.OfflineBlock,
                                                                      loadBehaviorType, false);
        }

        /// <summary>
        /// Examples: a selective download of a block with UserSelected false gives DoNothing. The
        /// same download with UserSelected true gives LoadBehavior. A download that is neither
        /// selective nor consistent gives LoadBehavior whatever UserSelected is.
        /// </summary>
        private S7DownloadInstructionLoadBehaviorType GetLoadBehaviorType(DownloadBlockDefinition blockDefinition)
        {
            if (this.LoadServiceData.DownloadType.IsSelective || this.LoadServiceData.DownloadType.IsConsistenDownload)
            {
                if (!blockDefinition.UserSelected)
                {
                    return S7DownloadInstructionLoadBehaviorType.DoNothing;
                }
            }
            return LoadBehavior;
        }

        /// <summary>
        /// The delete instruction is added in every case. In a selective download, only the
        /// behavior returned for the definition becomes DoNothing.
        /// </summary>
        private S7DownloadInstructionLoadBehaviorType AddLoadInstructionForOnlineBlock(DownloadBlockDefinition blockDefinition)
        {
            S7DownloadInstructionLoadBehaviorType loadBehaviorType =
                        this.LoadServiceData.FailsafeLoadDescription.AddDeleteInstruction(blockDefinition.OnlineBlockType,
                                                                             blockDefinition.OnlineBlockNumber);

            if (this.LoadServiceData.DownloadType.IsSelective)
            {
                loadBehaviorType = S7DownloadInstructionLoadBehaviorType.DoNothing;
            }
            return loadBehaviorType;
        }
    }
}
