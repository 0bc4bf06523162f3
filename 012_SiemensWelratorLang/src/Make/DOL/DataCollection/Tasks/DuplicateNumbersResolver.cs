/*
 * Finds blocks of the same block class that share a block number and gives all but one block in
 * each group a new number. Blocks arrive either as a batch through CollectBlock(ICoreObject),
 * which is sorted later, or as a stream of BlockData, where each entry is compared only with the
 * one before it. Both paths build conflict sets through AddToConflictSet and RegisterConflictSet.
 * PostProcessing resolves every set, preferring blocks flagged PreferablyRenumbered, may ask the
 * user to confirm reinitialization of affected data blocks, and then writes the collected numbers
 * to the blocks. Sets that stay unresolved are kept in UnresolvedDuplicates, and
 * ReportDoubledBlockNumbers turns a duplicate list into error messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Extensions;
using BlockKind = Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    internal sealed class DuplicateNumbersResolver : IDuplicateResolverBeforeDownload
    {
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "Initialised in constructor."), SuppressMessage("ReSharper", "InconsistentNaming")]
        private PEList<Data> m_BlockData;

        /// <summary>
        /// Holds the registered conflict sets, each with at least two members. It stays null until
        /// the first set is registered, so DeterminateConflictSets uses its nullness to tell
        /// whether any conflict exists.
        /// </summary>
        private List<List<ICoreObject>> m_AllConflictSets;
        /// <summary>
        /// The set being built for the current group of equal class and number. RegisterConflictSet
        /// either moves it into m_AllConflictSets and sets it to null, or clears it so the list can
        /// be reused.
        /// </summary>
        private List<ICoreObject> m_ConflictSet;
        /// <summary>
        /// The last distinct block seen by the streaming CollectBlock overload. Duplicates are
        /// found there only when they arrive one after another.
        /// </summary>
        private BlockData m_PrevBlock;
        /// <summary>
        /// Stays null until some conflict set keeps more than one member after resolving.
        /// </summary>
        private List<ICoreObject> m_UnresolvedDuplicates;

        /// <summary>
        /// Highest number handed out per block class. Later allocations in the same class search
        /// upward from it, so two blocks never receive the same free number.
        /// </summary>
        private PEDictionary<BlockClass, int> m_MaxAssignedNumber;
        /// <summary>
        /// Maps each block to its new number. AllocateNumber fills it, ExecuteRenumbering applies
        /// it, and the reinitialization dialog takes its block names from it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        private PEDictionary<IIECPLObject, int> m_NumberAssignment;

        /// <summary>
        /// True while the previous block has not yet joined the current conflict set. This makes
        /// sure it is added only once, however many duplicates follow.
        /// </summary>
        private bool m_CollectPrev;
        /// <summary>
        /// Set by CollectRecreatedBlock so that the next streaming CollectBlock call is skipped.
        /// </summary>
        private bool m_IgnoreNextCollect;
        private IBlockCompileSupport m_BlockCompileSupport;

        private VELVOTROInfo PLC
        {
            get;
        }

        private bool IsClassicPLC
        {
            get;
        }

        /// <summary>
        /// Fetched from the PLC services on first use and cached for later calls.
        /// </summary>
        private IBlockCompileSupport BlockCompileSupport =>
            m_BlockCompileSupport ?? (m_BlockCompileSupport = PLC.Services.Get<IBlockCompileSupport>());

        public List<ICoreObject> UnresolvedDuplicates => m_UnresolvedDuplicates;

        private bool IsUnderTest => WorkingContextExtensionFacade.Instance.IsUnderTest(PLC.Services.Get<IWorkingContext>());

        /// <summary>
        /// When set, the reinitialization dialog is shown under test too, instead of being accepted
        /// automatically.
        /// </summary>
        internal bool TestShowReinitializationDialog;

        /// <summary>
        /// A non-negative blockCount selects batch mode, which creates a list for
        /// CollectBlock(ICoreObject). Any negative value selects streaming mode, which creates an
        /// empty previous entry for CollectBlock(BlockData). Each overload uses only the field that
        /// its own mode creates.
        /// </summary>
        public DuplicateNumbersResolver(VELVOTROInfo plc, int blockCount = -1)
        {
            if (plc == null)
            {
                throw new ArgumentNullException(nameof(plc));
            }

            PLC = plc;
            IsClassicPLC = plc.IsClassicPLC;

            if (blockCount >= 0)
            {
                m_BlockData = new PEList<Data>(blockCount);
            }
            else
            {
                m_PrevBlock = new BlockData();
            }

            m_MaxAssignedNumber = new PEDictionary<BlockClass, int>();
            m_NumberAssignment = new PEDictionary<IIECPLObject, int>();
        }

        public BlockClass CollectBlock(ICoreObject block)
        {
            // Data reads the block class and number once from the block's source attributes.
            var data = new Data(block);
            m_BlockData.Add(data);
            return data.BlockType;
        }

        public void CollectBlock(BlockData blockData)
        {
            if (m_IgnoreNextCollect)
            {
                m_IgnoreNextCollect = false;
                return;
            }

            // The same object arriving twice in a row is not a duplicate.
            if (m_PrevBlock.ObjectId == blockData.ObjectId)
            {
                return;
            }

            // When class and number match the previous entry, the previous block joins once and
            // then the current one. Example: a stream DB1(a), DB1(b), DB1(c) builds [a], then [b,
            // a], then [b, c, a].
            if (m_PrevBlock.Number == blockData.Number && m_PrevBlock.BlockClass == blockData.BlockClass)
            {
                int blockNumber = blockData.Number;

                // A previous entry with a null ObjectId is never added.
                if (m_PrevBlock.ObjectId != ObjectId.Null && m_CollectPrev)
                {
                    m_CollectPrev = false;
                    ICoreObject block = m_PrevBlock.GetBlock();
                    AddToConflictSet(block, blockNumber);
                }

                AddToConflictSet(blockData.GetBlock(), blockNumber);
                return;
            }

            // A new class or number closes the pending set and starts a new group with this block.
            RegisterConflictSet();
            m_PrevBlock = blockData;
            m_CollectPrev = true;
        }

        public void CollectRecreatedBlock(ICoreObject block)
        {
            // Set before any early return below, so the following streaming call is always
            // skipped.
            m_IgnoreNextCollect = true;

            BlockClass blockClass = block.GetBlockType();

            // Type-like block classes are left alone.
            if (blockClass is BlockClass.ProgrammableBlockType or BlockClass.InterfaceType or BlockClass.CompilationUnit or BlockClass.LibraryBlockType)
            {
                return;
            }

            List<ICoreObject> existingBlocks = PLC.Lookup.FindBlocksByAddress(blockClass, block.GetBlockNumber()).Select(b => b.CoreObject).ToList();

            // If at most one block uses the address, there is no conflict to resolve.
            if (existingBlocks.Count <= 1)
            { 
                return;
            }
            
            if (!AutoNumberUtil.GetAutoNumber(PLC, block))
            {
                throw new NotSupportedException($"{block.GetName()}: must be auto-renumberable, when it is created during the make workflow and has no unique block number!");
            }

            // Moving the block to the front makes Resolve, whose predicate accepts every block,
            // renumber it first. Resolve stops one short of the count, so with [R, A, B] both R
            // and A get new numbers and B keeps its own.
            existingBlocks.Remove(block);
            existingBlocks.Insert(0, block);

            Resolve(existingBlocks, (_, _) => true);
            StoreUnresolvedDuplicates(existingBlocks);
        }

        public MakeState PostProcessing(IFeedbackContext feedbackContext)
        {
            return PostProcessing(feedbackContext, null);
        }

        public MakeState PostProcessing(IFeedbackContext feedbackContext, DeltaCompileCollector deltaCompileCollector)
        {
            // If the user declines, this returns without applying any number. Otherwise the
            // assignments are applied even when no conflict set exists, which includes those made
            // by CollectRecreatedBlock.
            if (DeterminateConflictSets())
            {
                ResolveDuplicates();
                // The dialog is skipped in Openness mode and when there is no feedback context.
                if (!OpnsStaticHelper.IsOpennessModeActive(PLC.Services.Get<IWorkingContext>()) && feedbackContext != null && !ShowReinitializationDialog(feedbackContext))
                {
                    return MakeState.NewPreferablyRenumberedBlockAndNoReinitializationAllowed;
                }
            }

            ExecuteRenumbering(deltaCompileCollector);
            return MakeState.None;
        }

        public void AddDuplicate(IIECPLObject block)
        {
            // Adding the same object twice forms a two-entry set. Resolve then renumbers that
            // block if it is auto-numberable, and the remaining entry shrinks the set to one
            // member. The entries join any set that is still pending.
            AddToConflictSet(block.CoreObject, block.Number);
            AddToConflictSet(block.CoreObject, block.Number);
            RegisterConflictSet();
        }

        public void SetMaximalAllocatedNumber(BlockClass blockType, int number)
        {
            // Seeds the per-class maximum so that allocations start above this number.
            m_MaxAssignedNumber[blockType] = number;
        }

        private bool ShowReinitializationDialog(IFeedbackContext feedbackContext)
        {
            // Under test the dialog is accepted automatically unless the test flag forces it.
            if (!TestShowReinitializationDialog && IsUnderTest)
            {
                return true;
            }

            int count = 0;
            string blockNameList = null;
            // Collects at most ten names. Renumbered data blocks are listed directly.
            foreach (IIECPLObject block in m_NumberAssignment.Keys)
            {
                if (block is IDataBlock)
                {
                    blockNameList += "\n- " + block.Name;
                    count++;
                }
                else if (block.Blocktype == BlockClass.TypedInstanceBlock)
                {
                    // Instance DBs of a renumbered typed instance block are listed when they are
                    // not being renumbered themselves.
                    foreach (IDataBlock instanceDB in block.InstanceDBs)
                    {
                        if (!m_NumberAssignment.TryGetValue(instanceDB, out int _))
                        {
                            blockNameList += "\n- " + instanceDB.Name;
                            count++;
                            if (count >= 10)
                            {
                                break;
                            }
                        }
                    }
                }

                // Once ten names are collected, an ellipsis line is appended and the search stops.
                if (count >= 10)
                {
                    blockNameList += "\n...";
                    break;
                }
            }

            // When no data block is affected, no dialog is needed.
            if (count == 0)
            {
                return true;
            }

            bool shallAddToMessageList = feedbackContext.GetShallAddToMessageList(MessageClass.Information);
            // Information messages are turned off while the modal message shows, and the old
            // setting is restored on both return paths.
            feedbackContext.SetShallAddToMessageList(MessageClass.Information, false);

            MessageCellParameters messageParameters = new MessageCellParameters(null!, PLC.Name, blockNameList);
            IMessageCell message = feedbackContext.Log(@"FeedbackBlocklogic", @"BL_REINIT_AFTER_RENUMBERING", DisplayStrategy.Modal, messageParameters);

            // user shall respond synchronously to the modal feedback
            if (message.ConfirmationResult != FeedbackService.ConfirmationResult.Okay)
            {
                feedbackContext.SetShallAddToMessageList(MessageClass.Information, shallAddToMessageList);
                return false;
            }

            feedbackContext.SetShallAddToMessageList(MessageClass.Information, shallAddToMessageList);
            return true;
        }

        private void ExecuteRenumbering(DeltaCompileCollector deltaCompileCollector = null)
        {
            foreach (KeyValuePair<IIECPLObject, int> kvp in m_NumberAssignment)
            {
                IIECPLObject plcblock = kvp.Key;
                // FB entries with the value -1 are skipped. Every other entry is applied.
                if (kvp.Value != -1 || plcblock.Blocktype != BlockClass.FB)
                {
                    // For Ordinary blocks, timestamp changes are locked out while the number is
                    // set, and the lock is released after the flag is cleared.
                    IDisposable lockoutChanges = (plcblock.Kind == BlockKind.Ordinary) ? plcblock.TimeStamps.LockoutChanges() : null;
                    plcblock.SetNumber(kvp.Value);
                    // Clearing the flag stops the block from being preferred again in a later run.
                    plcblock.SetExpandoDataRaw("PreferablyRenumbered", null);
                    lockoutChanges?.Dispose();

                    deltaCompileCollector?.OnBlockNumberChanged(plcblock);
                }
            }
        }

        private bool DeterminateConflictSets()
        {
            // In streaming mode only the pending set still needs to be closed.
            if (m_BlockData == null)
            {
                RegisterConflictSet();
                return m_AllConflictSets != null;
            }

            // Sorting by class and number puts equal addresses next to each other. List.Sort is
            // not stable, so the order inside a group is not fixed.
            m_BlockData.Sort(SortByBlockTypeAndNumber);

            var lastData = default(Data);
            m_ConflictSet = null;
            foreach (Data data in m_BlockData)
            {
                // The same object appearing twice in a row is skipped.
                if (lastData.Block != data.Block)
                {
                    // lastData stays at the first block of a group, so it is added only while the
                    // set is still empty. Example: sorted FB2(a), FB2(b), FB2(c) builds [a], then
                    // [b, a], then [b, c, a].
                    if (lastData == data)
                    {
                        if (m_ConflictSet == null || m_ConflictSet.Count == 0)
                        {
                            AddToConflictSet(lastData.Block, data.Number);
                        }

                        AddToConflictSet(data.Block, data.Number);
                    }
                    else
                    {
                        lastData = data;
                        RegisterConflictSet();
                    }
                }
            }

            RegisterConflictSet();
            // The batch list is dropped, so a later call takes the streaming branch.
            m_BlockData = null;
            return m_AllConflictSets != null;
        }

        /// <summary>
        /// Equality compares block class and number only, not block identity, so == means the two
        /// entries share an address. The hash multiplies the class by 397 and XORs in the number.
        /// </summary>
        private readonly struct Data(ICoreObject block) : IEquatable<Data>
        {
            public ICoreObject Block { get; } = block;

            public BlockClass BlockType { get; } = ((IGeneralBlockSourceData)block.GetAttributeSet<IGeneralBlockSourceData>()).BlockType.ToBlockClass();

            public ushort Number { get; } = (ushort)((IGeneralBlockSourceData)block.GetAttributeSet<IGeneralBlockSourceData>()).Number;

            public override string ToString()
            {
                return BlockType.AsString() + Number;
            }

            public bool Equals(Data other)
            {
                return BlockType == other.BlockType && Number == other.Number;
            }

            public override bool Equals(object obj)
            {
                return obj is not null && obj is Data && Equals((Data)obj);
            }

            public override int GetHashCode()
            {
                var hashCode = (int)BlockType;
                hashCode = (hashCode * 397) ^ Number;
                return hashCode;
            }

            public static bool operator ==(Data x, Data y)
            {
                return x.Equals(y);
            }

            public static bool operator !=(Data x, Data y)
            {
                return !(x == y);
            }
        }

        private void AddToConflictSet(ICoreObject block, int blockNo)
        {
            m_ConflictSet ??= new List<ICoreObject>(2);

            /* The following block is treated as to be renumbered to a higher block number especially for instance DBs and
             * data blocks used by other DB. Otherwise we would have to make another compile run if a lower block number the
             * second time, because these blocks count as changed, which are renumbered.
             * (Constructs with instance DBs are rather common and the user does not expect that his SFB will be renumbered.) */
            m_ConflictSet.Insert(Math.Max(0, m_ConflictSet.Count - 1), block);
        }

        private void RegisterConflictSet()
        {
            List<ICoreObject> conflictSet = m_ConflictSet;

            if (conflictSet is null)
            {
                return;
            }

            // A set with one member, or one whose members all share a library type, is discarded.
            // Clearing it keeps the list for the next group.
            if (conflictSet.Count <= 1 || IsConflictSetWithEqualLibraryTypes(conflictSet))
            {
                conflictSet.Clear();
                return;
            }

            // Detaching the list makes the next group start with a new one.
            m_ConflictSet = null;

            m_AllConflictSets ??= [];
            m_AllConflictSets.Add(conflictSet);
        }

        /// <summary>
        /// Returns true only when every member has a non-empty TypeObjectId, an IsDerivedFrom link,
        /// and the same TypeObjectId as the others. The first member sets the id the rest are
        /// compared with.
        /// </summary>
        private static bool IsConflictSetWithEqualLibraryTypes(List<ICoreObject> conflictSet)
        {
            Guid currentTypeObjectId = Guid.Empty;
            foreach (ICoreObject conflictedObject in conflictSet)
            {
                ICoreTypeObjectAttributes typeObjectAttributes = conflictedObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                Guid newTypeObjectId = typeObjectAttributes.TypeObjectId;
                if (newTypeObjectId == Guid.Empty || conflictedObject.GetLinkedObject(CoreObject.IsDerivedFrom) == null)
                {
                    return false;
                }

                if (currentTypeObjectId != newTypeObjectId && currentTypeObjectId != Guid.Empty)
                {
                    return false;
                }

                currentTypeObjectId = newTypeObjectId;
            }

            return true;
        }

        private static int SortByBlockTypeAndNumber(Data x, Data y)
        {
            // Numbers are ushort values, so their difference always fits in an int.
            int blockTypeCompareResult = x.BlockType - y.BlockType;
            if (blockTypeCompareResult == 0)
            {
                return x.Number - y.Number;
            }

            return blockTypeCompareResult;
        }

        private void ResolveDuplicates()
        {
            foreach (List<ICoreObject> conflictSet in m_AllConflictSets)
            {
                ResolveConflictSet(conflictSet);
            }
        }

        private void ResolveConflictSet(List<ICoreObject> conflictSet)
        {
            // The first pass renumbers only flagged auto-numberable blocks, and the second pass
            // renumbers any auto-numberable ones. Example: with [P, Q, R] and only Q flagged, the
            // first pass renumbers Q and leaves [P, R]. The second pass then renumbers P and
            // stops, so R keeps its number.
            Resolve(conflictSet, (plc, b) => GetPreferablyRenumbered(b) && AutoNumberUtil.GetAutoNumber(plc, b));
            Resolve(conflictSet, AutoNumberUtil.GetAutoNumber);
            StoreUnresolvedDuplicates(conflictSet);
        }

        private void StoreUnresolvedDuplicates(List<ICoreObject> conflictSet)
        {
            // The first stored set becomes the list itself, and later sets are appended to it.
            // That first conflict-set list is therefore shared with UnresolvedDuplicates.
            if (conflictSet.Count > 1)
            {
                if (m_UnresolvedDuplicates == null)
                {
                    m_UnresolvedDuplicates = conflictSet;
                }
                else
                {
                    m_UnresolvedDuplicates.AddRange(conflictSet);
                }
            }
        }

        private void Resolve(List<ICoreObject> conflictSet, Func<VELVOTROInfo, ICoreObject, bool> canBeRenumbered)
        {
            // A single member has nothing to conflict with.
            if (conflictSet.Count == 1)
            {
                return;
            }

            var renumbered = new List<ICoreObject>();
            foreach (ICoreObject conflict in conflictSet)
            {
                if (canBeRenumbered(PLC, conflict))
                {
                    AllocateNumber(conflict.GetIECPLObject());
                    renumbered.Add(conflict);
                    // Stopping once all but one member has been renumbered lets at least one block
                    // keep its number. Blocks the predicate rejects also stay in the set.
                    if (renumbered.Count + 1 == conflictSet.Count)
                    {
                        break;
                    }
                }
            }

            // Members are removed after the loop because the set is enumerated inside it.
            foreach (ICoreObject renumberedObject in renumbered)
            {
                conflictSet.Remove(renumberedObject);
            }
        }

        private void AllocateNumber(IIECPLObject block)
        {
            BlockClass blockClass = block.Blocktype;
            bool isOrdinaryBlock = blockClass != BlockClass.OB && block.Kind == BlockKind.Ordinary;
            // On a non-classic PLC, ordinary non-OB blocks first try their original library part
            // number. Otherwise a free number is searched.
            if (!isOrdinaryBlock || IsClassicPLC || !TryUseOriginalPartNumber(block, blockClass, out int allocatedNumber))
            {
                // Example: an FB with number 5 and no recorded maximum searches from 6. If 7 is
                // returned, it becomes the FB maximum and the next FB search starts at 8.
                if (!m_MaxAssignedNumber.TryGetValue(blockClass, out int maxAssignedNumber))
                {
                    maxAssignedNumber = block.Number;
                }

                allocatedNumber = BlockCompileSupport.DetermineFreeNumber(block, maxAssignedNumber + 1);
                m_MaxAssignedNumber[blockClass] = allocatedNumber;
            }

            m_NumberAssignment.Add(block, allocatedNumber);
        }

        private bool TryUseOriginalPartNumber(IIECPLObject block, BlockClass blockClass, out int newNumber)
        {
            // The original part number is used only when no block exists at that address.
            newNumber = block.PlcLibraryInfo.OriginalPartNumber;
            List<IIECPLObject> existingBlocks = PLC.Lookup.FindBlocksByAddress(blockClass, newNumber);
            return existingBlocks.Count == 0;
        }

        private static bool GetPreferablyRenumbered(ICoreObject coreObject)
        {
            // Blocks without the flag count as not preferred.
            var value = coreObject.GetIECPLExpandoData("PreferablyRenumbered", false);
            return value;
        }
        
        public static MakeState ReportDoubledBlockNumbers(IMakeContext makeContext, List<ICoreObject> duplicateBlocks)
        {
            if(makeContext is null)
            {
                throw new ArgumentNullException(nameof(makeContext));
            }

            // An empty or null list reports success.
            if (duplicateBlocks == null || duplicateBlocks.Count <= 0)
            {
                return MakeState.Successful;
            }

            var plc = makeContext.PLC;
            // When the PLC contains objects not supported after upload, SFC duplicates are left
            // out of the messages.
            bool contains = plc.ContainsNotSupportedAfterUploadObjects();
            List<string> duplicates = GetDuplicates(duplicateBlocks, contains);
            if (duplicates.Count == 0)
            {
                return MakeState.Successful;
            }

            // The cross-reference command is opened for the first duplicate block and attached to
            // the error.
            var nameObjectCollection = new NameObjectCollection { { "Duplicates", duplicateBlocks[0] } };
            ILocationNavigator xRefCommand = makeContext.Log.RunCommand(@"IECPL.XRefDependencyStructureCommand", null, plc.ControllerTarget, nameObjectCollection);
            makeContext.Log.LogError(@"BL_DOWNLOAD_DUPLICATE_ADDRESS", xRefCommand);
            IFeedbackContext feedbackContext = makeContext.Log.FeedbackContext;
            IMessageCell lastMessage = feedbackContext.LastMessage;
            foreach (string message in duplicates)
            {
                // Each duplicate text is logged as an error and passed the message that was last
                // logged before this loop.
                feedbackContext.LogDirect(MessageClass.Error, 604, 666, new MultiLanguageString(message), null, false, null, 0, null, false, null, null, 0, 0, null, null, lastMessage);
            }

            return MakeState.NumberOfBlocksRemovedDueToConflicts;
        }

        private static List<string> GetDuplicates(List<ICoreObject> blockList, bool ignoreSFC)
        {
            // Keys combine block type and number, so blocks of different types with equal numbers
            // do not collide.
            var blockNumbers = new PEDictionary<int, string>();
            var duplicates = new List<string>();
            foreach (ICoreObject coreObject in blockList)
            {
                if (!coreObject.IsDeleted)
                {
                    IObjectTypeInfo objectTypeInfo = coreObject.GetObjectType();
                    // Only code blocks and data blocks are checked.
                    if (objectTypeInfo.Id != CodeBlockData.TypeId && !objectTypeInfo.IsTypeOf(DataBlockData.FullName))
                    {
                        continue;
                    }

                    IGeneralBlockSourceData offlineBlockData = coreObject.GetAttributeSet<IGeneralBlockSourceData>();
                    int number = BlockKindExtensionFacade.Instance.GetKey(offlineBlockData.BlockType, offlineBlockData.Number);
                    string name;
                    // The first block name seen for a key is kept. Each later block with that key
                    // is reported as "first/current [type number]".
                    if (blockNumbers.TryGetValue(number, out name))
                    {
                        if (!ignoreSFC || offlineBlockData.BlockType != Model.Idents.BlockType.SFC)
                        {
                            duplicates.Add($"{name}/{coreObject.GetName()} [{offlineBlockData.BlockType}{offlineBlockData.Number}]");
                        }
                    }
                    else
                    {
                        blockNumbers.Add(number, coreObject.GetName());
                    }
                }
            }

            return duplicates;
        }
    }
}
