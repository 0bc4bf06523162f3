/*
 * Finds blocks, data blocks and user types of one controller that share a block type and number,
 * gives new numbers to all but one of each such group, and writes those numbers back.
 * DeterminateAndResolveDuplicates drives the flow: the services supply the block list,
 * DeterminateConflictSets sorts it and groups equal entries, ResolveDuplicates fills
 * m_NumberAssignment, an optional confirmation dialog can stop the run, and ExecuteRenumbering
 * applies the stored numbers. The pending conflict set, the list of all sets and the number map
 * are instance state shared by these steps, so the steps must run in this order. Groups that could
 * not be fully resolved are returned to the caller, which can pass them to
 * ReportUnresolvedConflicts.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Enums;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ConfirmationResult = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving
{
    internal sealed class DuplicateResolver : IDuplicateResolver
    {
        /// <summary>
        /// Everything that touches the project, the logger or the user interface goes through this
        /// interface, which keeps the resolving logic independent of those services.
        /// </summary>
        public interface IServices
        {
            PEList<Data> GetAllObjectsForRenumbering();
            IList<IIECPLObject> FindBlocksByAddress(BlockClass blockClass, int blockNumber);

            /// <summary>
            /// Returns a free number of the block's class, searching from startingNumber upward.
            /// </summary>
            int GetNextFreeNumber(IIECPLObject block, int startingNumber);

            bool IsAutoRenumberingSupported(ICoreObject block);

            IParallelMakeLogger ParallelMakeLogger { get; }

            IMessageCell LogUnresolvedDuplicatesTitle();
            string PlcName { get; }
            bool IsUnderTest { get; }
            bool IsOpennessModeActive { get; }
        }

        /// <summary>
        /// Wraps one block with the type and number read from it when constructed. Equality and
        /// hashing use only BlockType and Number, so two different blocks with the same address
        /// compare equal, which is how duplicates are detected.
        /// </summary>
        public struct Data : IEquatable<Data>
        {
            public ICoreObject Block { get; }
            public BlockClass BlockType { get; }
            public ushort Number { get; }
            public Data(ICoreObject block)
            {
                Block = block;
                IGeneralBlockSourceData codeBlockData = block.GetAttributeSet<IGeneralBlockSourceData>();
                BlockType = codeBlockData.BlockType.ToBlockClass();
                // The number is narrowed to ushort, so only its low 16 bits are kept.
                Number = (ushort) codeBlockData.Number;
            }

            public override string ToString()
            {
                return BlockType.AsString() + Number;
            }

            #region Overrides of IEquatable<Data>
            public bool Equals(Data other)
            {
                return BlockType == other.BlockType && Number == other.Number;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                return obj is Data && Equals((Data)obj);
            }

            /// <summary>
            /// For example, a block type with value 2 and number 5 gives 2 * 397 = 794, and 794 ^ 5
            /// = 799; unchecked lets the multiplication wrap instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    int hashCode = (int)BlockType;
                    hashCode = (hashCode*397) ^ Number;
                    return hashCode;
                }
            }

            public static bool operator==(Data x, Data y)
            {
                return x.Equals(y);
            }

            public static bool operator!=(Data x, Data y)
            {
                return !(x == y);
            }
            #endregion
        }

        /// <summary>
        /// Maps each block chosen for renumbering to its new number. ResolveDuplicates fills it,
        /// and both the dialog and ExecuteRenumbering read it.
        /// </summary>
        private readonly PEDictionary<IIECPLObject, int> m_NumberAssignment;
        private PEList<Data> m_BlockData;
        /// <summary>
        /// Stays null while no set with a real conflict has been registered, which is how
        /// DeterminateConflictSets reports "nothing to do".
        /// </summary>
        private List<List<ICoreObject>> m_AllConflictSets;
        /// <summary>
        /// The group currently being collected. RegisterConflictSet either moves it into
        /// m_AllConflictSets or clears it for reuse.
        /// </summary>
        private List<ICoreObject> m_ConflictSet;

        /// <summary>
        /// When set, the dialog is shown even though the services report a test run.
        /// </summary>
        internal bool TestShowReinitializationDialog;

        private readonly IServices m_Services;

        public DuplicateResolver(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
            m_NumberAssignment = new PEDictionary<IIECPLObject, int>();
        }

        /// <summary>
        /// Starts with an empty reinitialisation list, so the result is complete even when there
        /// are no conflicts, and also in Openness mode, where the dialog is skipped.
        /// </summary>
        public DuplicateResolvingResult DeterminateAndResolveDuplicates()
        {
            m_BlockData = m_Services.GetAllObjectsForRenumbering();

            IList<ICoreObject> unresolvedConflicts = new List<ICoreObject>();
            IList<IIECPLObject> blocksWithReinitialisationRequired = new List<IIECPLObject>();
            if (DeterminateConflictSets())
            {
                unresolvedConflicts = ResolveDuplicates();

                // Declining the dialog returns AbortMake = true before ExecuteRenumbering runs, so
                // no block number is changed even though numbers were already planned.
                if (!m_Services.IsOpennessModeActive 
                    && !ShowReinitializationDialog(out blocksWithReinitialisationRequired))
                {
                    return new DuplicateResolvingResult(true, unresolvedConflicts, new List<IIECPLObject>());
                }
            }

            // Also runs when no conflicts were found; the number map is then empty and nothing
            // changes.
            ExecuteRenumbering();
            return new DuplicateResolvingResult(false, unresolvedConflicts, blocksWithReinitialisationRequired);
        }

        /// <summary>
        /// Logs one error line per colliding pair, each attached to a single title message that is
        /// created once for the whole report.
        /// </summary>
        public void ReportUnresolvedConflicts(IList<ICoreObject> unresolvedDuplicates)
        {
            if (unresolvedDuplicates == null || unresolvedDuplicates.Count <= 0)
                return;

            List<string> duplicates = GetDuplicates(unresolvedDuplicates);
            if (duplicates.Count == 0) return;

            IMessageCell unresolvedDuplicatesTitle = m_Services.LogUnresolvedDuplicatesTitle();
            foreach (string duplicateInfo in duplicates)
            {
                m_Services.ParallelMakeLogger.LogDirect(MessageClass.Error, (int)PlcLanguagesLog.ModelOverlapping, (int)PlcLanguagesLogPriority.High, duplicateInfo,
                    unresolvedDuplicatesTitle);
            }
        }

        /// <summary>
        /// Builds the list of block names for the dialog text, one "\n- name" per block. With a
        /// threshold of 10, the first ten names are listed, the eleventh call appends "\n..." once,
        /// and every later call is ignored.
        /// </summary>
        class BlockStringListBuilder
        {
            private readonly int m_Threshold;
            private int m_ListedBlocksCounter;
            private bool m_ThresholdReached;
            public string ListedBlocks { get; private set; }

            public bool HasEntries => m_ListedBlocksCounter > 0;

            public BlockStringListBuilder(int threshold)
            {
                m_Threshold = threshold;
            }

            public void Add(IIECPLObject block)
            {
                if (m_ThresholdReached) return;

                if (m_ListedBlocksCounter >= m_Threshold)
                {
                    ListedBlocks += "\n...";
                    m_ThresholdReached = true;
                    return;
                }
                ListedBlocks += "\n- " + block.Name;
                m_ListedBlocksCounter++;
            }
        }

        /// <summary>
        /// Returns true when at least one group of two or more blocks with the same type and number
        /// was registered.
        /// </summary>
        private bool DeterminateConflictSets()
        {
            if (m_BlockData == null)
            {
                // Without a block list, only the pending set is registered, and the result depends
                // on sets kept from earlier work.
                RegisterConflictSet();
                return m_AllConflictSets != null;
            }

            // Sort by type in order to speed up duplicate identification...
            m_BlockData.Sort(SortByBlockTypeAndNumber);

            // Holds the first entry of the current run. Every following entry with the same type
            // and number joins that run's conflict set.
            Data dataWithEqualNumber = default(Data);
            m_ConflictSet = null;
            foreach (Data data in m_BlockData)
            {
                // Skips an entry that is the same block as the run's first entry, so one block
                // cannot conflict with itself.
                if (dataWithEqualNumber.Block != data.Block)
                {
                    // Synonym types with default attribute sets can exist and might have the same number without colliding!

                    if (dataWithEqualNumber == data ) // Including the block type!)
                    {
                        // The run's first block is added only when the first match arrives, so
                        // sets of one block are never built here.
                        if (m_ConflictSet == null || m_ConflictSet.Count == 0)
                        {
                            AddToConflictSet(dataWithEqualNumber.Block, data.Number);
                        }
                        AddToConflictSet(data.Block, data.Number);
                    }
                    else
                    {
                        // A new type or number closes the previous run: it is registered, and this
                        // entry starts the next run.
                        dataWithEqualNumber = data;
                        RegisterConflictSet();
                    }
                }
            }

            // Registers the last run, which no following entry closed, and drops the list because
            // it is no longer needed.
            RegisterConflictSet();
            m_BlockData = null;

            return m_AllConflictSets != null;
        }

        private void AddToConflictSet(ICoreObject block, int blockNo)
        {
            if (m_ConflictSet == null)
                m_ConflictSet = new List<ICoreObject>(2);

            // Inserting before the last element keeps the first-added block at the end. For A, B,
            // C the list becomes [B, C, A], so Resolve, which walks from the front and stops when
            // one block is left, reaches the run's first block last.
            m_ConflictSet.Insert(Math.Max(0, m_ConflictSet.Count - 1), block);
        }

        /// <summary>
        /// Sets with at most one block, or whose blocks all come from the same library type, are
        /// not conflicts. They are emptied and left in place for the next run; real sets are handed
        /// over and a fresh list is started.
        /// </summary>
        private void RegisterConflictSet()
        {
            List<ICoreObject> conflictSet = m_ConflictSet;
            if (conflictSet == null)
                return;

            if (conflictSet.Count <= 1 || IsConflictSetWithEqualLibraryTypes(conflictSet))
            {
                conflictSet.Clear();                        // Reuse list for next conflict set!
                return;
            }

            m_ConflictSet = null;
            if (m_AllConflictSets == null)
                m_AllConflictSets = new List<List<ICoreObject>>();

            m_AllConflictSets.Add(conflictSet);
        }

        /// <summary>
        /// Returns false as soon as a block has no type id, has no derived-from link, or has a type
        /// id that differs from the first block's. An empty set returns true.
        /// </summary>
        private static bool IsConflictSetWithEqualLibraryTypes(List<ICoreObject> conflictSet)
        {
            Guid firstTypeId = Guid.Empty;
            foreach (ICoreObject block in conflictSet)
            {
                ICoreTypeObjectAttributes typedObjectAttributes = block.GetAttributeSet<ICoreTypeObjectAttributes>();

                Guid typeId = typedObjectAttributes.TypeObjectId;
                if (typeId == Guid.Empty || block.GetLinkedObject(CoreObject.IsDerivedFrom) == null)
                    return false;                                 // Not belonging to any library or type!

                if (firstTypeId != typeId && firstTypeId != Guid.Empty)
                    return false;

                firstTypeId = typeId;
            }

            return true;
        }

        /// <summary>
        /// Orders by block type value, then by number. Number is a ushort, so the subtraction
        /// cannot overflow.
        /// </summary>
        private static int SortByBlockTypeAndNumber(Data x, Data y)
        {
            int blockTypeDifference = (int) x.BlockType - (int) y.BlockType;
            if (blockTypeDifference == 0)
                return x.Number - y.Number;

            return blockTypeDifference;
        }

        /// <summary>
        /// Returns true when renumbering may proceed. The out list names the data blocks whose
        /// numbers change, plus instance data blocks of renumbered function blocks that keep their
        /// own number.
        /// </summary>
        private bool ShowReinitializationDialog(out IList<IIECPLObject> blocksWithReinitialisationRequired)
        {
            blocksWithReinitialisationRequired = new List<IIECPLObject>();
            if (!TestShowReinitializationDialog && m_Services.IsUnderTest)
            {
                // UT
                return true;
            }

            BlockStringListBuilder builder = new BlockStringListBuilder(10);
            foreach (IIECPLObject block in m_NumberAssignment.Keys)
            {
                if (block is IDataBlock)
                {
                    builder.Add(block);
                    blocksWithReinitialisationRequired.Add(block);
                }
                else if (block.Blocktype == BlockClass.fb)
                {
                    foreach (var instanceDb in block.InstanceDBs)
                    {
                        // Instance data blocks that are renumbered themselves are already listed
                        // through the data-block branch, so they are not added twice.
                        if(!m_NumberAssignment.TryGetValue(instanceDb, out var _))
                        {
                            builder.Add(instanceDb);
                            blocksWithReinitialisationRequired.Add(instanceDb);
                        }
                    }
                }
            }

            // With nothing to reinitialise, no dialog is shown and renumbering proceeds.
            if (!builder.HasEntries)
                return true;


            MessageCellParameters messageCellParameters = new MessageCellParameters(null, m_Services.PlcName, builder.ListedBlocks);
            IMessageCell cell = m_Services.ParallelMakeLogger.DisplayMessageBox("FeedbackBlocklogic", "BL_REINIT_AFTER_RENUMBERING", messageCellParameters);
            // Only an explicit Yes allows renumbering; any other answer aborts the make.
            return cell.ConfirmationResult == ConfirmationResult.Yes;
        }

        /// <summary>
        /// Each set gets two passes: first only blocks flagged as preferably renumbered, then any
        /// block that supports automatic numbering. maxAssignedNumber is shared across all sets, so
        /// new numbers for one block class keep rising and do not collide with each other.
        /// </summary>
        private IList<ICoreObject> ResolveDuplicates()
        {
            var maxAssignedNumber = new PEDictionary<BlockClass, int>();
            var unresolvedDuplicates = new List<ICoreObject>();

            foreach (List<ICoreObject> conflictSet in m_AllConflictSets)
            {
                Resolve(conflictSet, true, maxAssignedNumber);
                Resolve(conflictSet, false, maxAssignedNumber);

                // Blocks removed by Resolve were renumbered. A set that still holds two or more
                // blocks keeps a conflict, and all of its remaining blocks are reported.
                StoreUnresolvedDuplicates(conflictSet, unresolvedDuplicates);
            }

            return unresolvedDuplicates;
        }

        private void StoreUnresolvedDuplicates(List<ICoreObject> conflictSet, List<ICoreObject> unresolvedDuplicates)
        {
            if (conflictSet.Count <= 1)
            {
                return;
            }

            unresolvedDuplicates.AddRange(conflictSet);
        }

        /// <summary>
        /// Gives new numbers to blocks in the set and removes them from it, stopping once one block
        /// is left to keep the original number. For example, in a set of three, the first pass may
        /// renumber one flagged block; the second pass then renumbers one more block and stops.
        /// </summary>
        private void Resolve(List<ICoreObject> conflictSet, bool resolvePreferablyRenumbered, IDictionary<BlockClass, int> maxAssignedNumber)
        {
            if (conflictSet.Count == 1)
                return;

            List<ICoreObject> renumberedObjects = new List<ICoreObject>();
            foreach (ICoreObject coreObject in conflictSet)
            {
                // In the preferred pass, unflagged blocks are left for the second pass.
                if (resolvePreferablyRenumbered && !GetPreferablyRenumbered(coreObject))
                {
                    continue;
                }

                if (m_Services.IsAutoRenumberingSupported(coreObject))
                {
                    AllocateNumber(coreObject.GetIECPLObject(), maxAssignedNumber);
                    renumberedObjects.Add(coreObject);

                    if (renumberedObjects.Count + 1 == conflictSet.Count) //renumbered all but one
                        break;
                }
            }

            // Removal happens after the loop because the set cannot change while it is being
            // enumerated.
            foreach (ICoreObject objectToRemove in renumberedObjects)
            {
                conflictSet.Remove(objectToRemove);
            }
        }

        /// <summary>
        /// Marks the make expressions that refer to this block through type operands, so their
        /// bodies are rebuilt with the new number.
        /// </summary>
        private void SetMakeBodyForUserOfBlock(ICoreObject coreObject)
        {
            foreach (ICoreObject typeOperand in coreObject.GetLinkedObjects(CodeBlockData.SWObjectData2TypeOperandIdentContainerData))
            {
                ICoreObject makeExp = typeOperand.GetLinkedObject(CodeBlockData.InRelations.IdentContainerInverse);
                makeExp.SetMakeLevel(MakeLevel.MakeChangedBlockBody, true);
            }
        }

        /// <summary>
        /// A library block first tries its original part number. Otherwise the search starts one
        /// above the highest number handed out so far for this class, or one above the block's own
        /// number for the first block of a class. A reused original number does not raise that
        /// per-class maximum.
        /// </summary>
        private void AllocateNumber(IIECPLObject block, IDictionary<BlockClass, int> maxAssignedNumber)
        {
            BlockClass blockType = block.Blocktype;
            int newNumber;
            if (!TryUseOriginalPartNumber(block, blockType, out newNumber))
            {
                if (!maxAssignedNumber.TryGetValue(blockType, out int lastAssignedNumber))
                {
                    lastAssignedNumber = block.Number;
                }
                newNumber = m_Services.GetNextFreeNumber(block, lastAssignedNumber + 1);

                maxAssignedNumber[blockType] = newNumber;
            }
            // Records the plan only; the block itself is changed later in ExecuteRenumbering.
            m_NumberAssignment.Add(block, newNumber);
        }

        /// <summary>
        /// Returns true only for a library block whose original part number is held by no block of
        /// this class; other blocks get -1 and false.
        /// </summary>
        private bool TryUseOriginalPartNumber(IIECPLObject block, BlockClass blockClass, out int newNumber)
        {
            newNumber = -1;
            if (block.Kind != BlockKind.LibraryBlock)
                return false;

            newNumber = block.PlcLibraryInfo.OriginalPartNumber;
            IList<IIECPLObject> blocksWithConflictingNumbers = m_Services.FindBlocksByAddress(blockClass, newNumber);
            
            // zero means the locical blockNumber is free!
            return blocksWithConflictingNumbers.Count == 0; 
        }

        private static bool GetPreferablyRenumbered(ICoreObject coreObject)
        {
            // The flag is false when the block carries no such entry.
            var isPreferablyRenumbered = coreObject.GetIECPLExpandoData("PreferablyRenumbered", false);
            return isPreferablyRenumbered;
        }

        /// <summary>
        /// Applies every planned number. For library blocks, the timestamp lockout is held while
        /// the number is set and the flag is cleared, and it is released afterwards.
        /// </summary>
        private void ExecuteRenumbering()
        {
            foreach (KeyValuePair<IIECPLObject, int> numberAssignment in m_NumberAssignment)
            {
                IIECPLObject block = numberAssignment.Key;
                int newNumber = numberAssignment.Value;

                // A data block planned with -1 keeps its current number.
                if (newNumber == -1 && block.Blocktype == BlockClass.db)
                {
                    continue;
                }

                IDisposable blockLockoutChanges = block.Kind == BlockKind.LibraryBlock
                    ? block.TimeStamps.LockoutChanges()
                    : null;

                block.SetNumber(newNumber);
                // Clears the preference flag so a later run does not favour this block again.
                block.SetExpandoDataRaw("PreferablyRenumbered", null);

                //Switch body Make level for users of this block!!!
                SetMakeBodyForUserOfBlock(((IBusinessLogicObject) block).CoreObject);

                blockLockoutChanges?.Dispose();
            }
        }

        /// <summary>
        /// Only code and data blocks that are not deleted are counted. The key packs the block type
        /// into the high 16 bits and the number into the low 16 bits; for example, type value 3 and
        /// number 5 give 196608 | 5 = 196613. The first block per key is remembered, and each later
        /// block yields one line naming both blocks.
        /// </summary>
        private List<string> GetDuplicates(IList<ICoreObject> unresolvedDuplicates)
        {
            var typesByNumber = new PEDictionary<int, string>();
            List<string> duplicates = new List<string>();
            foreach (ICoreObject unresolvedDuplicate in unresolvedDuplicates)
            {
                if (unresolvedDuplicate.IsDeleted)
                    continue;

                IObjectTypeInfo objectTypeInfo = unresolvedDuplicate.GetObjectType();
                if (objectTypeInfo.Id != CodeBlockData.TypeId && !objectTypeInfo.IsTypeOf(DataBlockData.FullName)) 
                    continue;

                IGeneralBlockSourceData generalBlockSourceData = unresolvedDuplicate.GetAttributeSet<IGeneralBlockSourceData>();
                int key = (int)generalBlockSourceData.BlockType << 16 | (generalBlockSourceData.Number & 0xffff);
                if (typesByNumber.TryGetValue(key, out var existingName ))
                {
                    //Is Duplicate
                    duplicates.Add($"{existingName}/{unresolvedDuplicate.GetName()} [{generalBlockSourceData.BlockType}{generalBlockSourceData.Number}]");
                }
                else
                {
                    typesByNumber.Add(key, unresolvedDuplicate.GetName());
                }
            }

            return duplicates;
        }
    }
}
