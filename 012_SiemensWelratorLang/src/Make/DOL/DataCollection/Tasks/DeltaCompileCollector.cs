/*
 * Decides which blocks of a make target need their body compiled and which make sequences are out
 * of date. Blocks arrive through CollectBlock, where the make level chooses between the bodies set
 * and sequence handling. Sequence blocks are either queued in m_TouchSeq for PostProcessing or
 * handled at once by TouchSequence. TouchSequence records the lowest index per sequence in
 * m_SeqMap and routes sequence-0 blocks to the block list or IDB set, or resets their make level.
 * The constructor can also collect blocks with active extension memory or a different culture, and
 * marks or removes additional binaries of code blocks. Callers take results through the Fetch
 * methods, which hand over a collection and clear its field.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Compilables = Siemens.Automation.Basics.Collections.Generic.PEList<Siemens.Welrator.Lang.Make.DOL.Compilable>;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.Filter;
namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    sealed class DeltaCompileCollector
    {
        readonly MakeDataCollector m_Collector;
        readonly MakeContext m_MakeContext;
        readonly ICoreObject m_Target;
        /// <summary>
        /// Blocks whose bodies must be compiled; AddToBodiesToMake adds only blocks inside the make
        /// selection.
        /// </summary>
        readonly PEHashSet<ICoreObject> m_BodiesToMake;
        /// <summary>
        /// Set only by the single-argument constructor; when false, FetchOutOfDateBlocksSeq0 sorts
        /// by block type before returning.
        /// </summary>
        readonly bool m_BlocksSorted;
        List<ICoreObject> m_OutOfDateBlocksSeq0;
        PEHashSet<ICoreObject> m_OutOfDateIDBsSeq0;
        /// <summary>
        /// When non-null, sequence blocks are queued here and touched in PostProcessing; when null,
        /// CollectBlock touches them immediately.
        /// </summary>
        List<ICoreObject> m_TouchSeq;
        /// <summary>
        /// Maps each sequence number to the smallest index seen for it. It is null until
        /// PrepareTouchSeq or PrepareGeneratedBlocksPhase creates it, and again after FetchSeqMap.
        /// </summary>
        SortedList<ushort, ushort> m_SeqMap;

        public PEHashSet<ICoreObject> BodiesToMake { get { return m_BodiesToMake; } }

        public Compilables CompilableToMakeBody
        {
            get
            {
                // Builds a new list on every read, mapping each body to its Compilable through the
                // make context; the order follows the hash set's enumeration.
                var result = new Compilables(m_BodiesToMake.Count);

                result.AddRange(m_BodiesToMake.Select(mi => MakeContext.GetCompilable(mi)));

                return result;
            }
        }

        MakeContext MakeContext
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_MakeContext; }
        }

        IMakeLogging Log
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_MakeContext.Log; }
        }

        VELVOTROInfo PLC
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_MakeContext.PLC; }
        }

        internal List<ICoreObject> TouchSeq
        {
          get { return m_TouchSeq; }
        }

        internal List<ICoreObject> OutOfDateBlocksSeq0
        {
            get { return m_OutOfDateBlocksSeq0; }
        }

        internal PEHashSet<ICoreObject> OutOfDateIDBsSeq0
        {
            get { return m_OutOfDateIDBsSeq0; }
        }

        internal SortedList<ushort, ushort> SeqMap
        {
          get { return m_SeqMap; }
        }

        public SortedList<ushort, ushort> FetchSeqMap()
        {
            // Hands over the map and clears the field, so a second call returns null.
            var result = m_SeqMap;

            m_SeqMap = null;

            return result;
        }

        public IEnumerable<ICoreObject> FetchOutOfDateBlocksSeq0()
        {
            var result = m_OutOfDateBlocksSeq0;

            m_OutOfDateBlocksSeq0 = null;

            if (!m_BlocksSorted)
            {
                // Orders by the integer value of the block type. List.Sort is not stable, so order
                // within one type is not kept. Distinct then drops repeated blocks, keeping each
                // one's first occurrence.
                result.Sort((x, y) => (int)x.GetBlockType() - (int)y.GetBlockType());
            }

            return result.Distinct();
        }

        public PEHashSet<ICoreObject> FetchOutOfDateIDBsSeq0()
        {
            var result = m_OutOfDateIDBsSeq0;

            m_OutOfDateIDBsSeq0 = null;

            return result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeltaCompileCollector"/> class for "Build DB only"
        /// </summary>
        /// <remarks>This constructor enforces the sorting of blocks (see BlockCollector) to support "Build DB only" </remarks>
        public DeltaCompileCollector(MakeDataCollector collector)
            : this(collector, blockCount: 64, createTouchList: false)
        {
            // Because createTouchList is false, m_TouchSeq stays null: collected blocks are
            // touched at once and PostProcessing does nothing. This flag makes
            // FetchOutOfDateBlocksSeq0 skip its sort.
            m_BlocksSorted = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeltaCompileCollector"/> class.
        /// </summary>
        /// <param name="collector">The collector.</param>
        /// <param name="blockCount">The block count.</param>
        /// <param name="createTouchList">if set to <c>true</c> create touch list.</param>
        public DeltaCompileCollector(MakeDataCollector collector, int blockCount, bool createTouchList = true)
        {
            m_Collector = collector;
            m_MakeContext = collector.MakeContext;
            m_Target = collector.Target;

            // Initial capacity is a quarter of blockCount; for example, 64 gives 16.
            m_BodiesToMake = new PEHashSet<ICoreObject>((blockCount / 4));

            // Either queue blocks for PostProcessing, or create the sequence map now so
            // CollectBlock can touch sequences directly.
            if (createTouchList)
                m_TouchSeq = new List<ICoreObject>(64);
            else // don't touch individually, to be able to work sorted
                PrepareTouchSeq();

            m_OutOfDateBlocksSeq0 = new List<ICoreObject>(4);
            m_OutOfDateIDBsSeq0 = new PEHashSet<ICoreObject>();

            // These run last because they reach CollectBlock and AddToBodiesToMake, which need the
            // touch list or map and the seq-0 collections to exist already.
            CollectBlocksWithExtensionMemory();
            CollectBlocksWithDifferentCodePage();
            CollectBlocksForAdditionalBinaries();
        }


        /// <summary>
        /// Inits data members for the generated blocks phase.
        /// </summary>
        /// <param name="createSequenceToo">Specifies, it the out of date sequence also has to be created.</param>
        public void PrepareGeneratedBlocksPhase(bool createSequenceToo)
        {
            // With a fresh touch list, generated blocks are queued again for PostProcessing;
            // otherwise only a new empty map is made and blocks are touched at once. The seq-0
            // collections are renewed in both cases, so results not fetched before are dropped.
            if (createSequenceToo)
                m_TouchSeq = new List<ICoreObject>(8);  // sequence out of date is collected
            else
                m_SeqMap = new SortedList<ushort, ushort>();    // sequence of out of date blocks is already known

            m_OutOfDateBlocksSeq0 = new List<ICoreObject>(4);
            m_OutOfDateIDBsSeq0 = new PEHashSet<ICoreObject>();
        }

        public void CollectBlock(ICoreObject block)
        {
            var makeData = block.GetAttributeSet<IMakeData>();
            // Uses the level stored in the block's own make data.
            CollectBlock(makeData, makeData.Level);
        }

        public void CollectBlock(IMakeData makeData, MakeLevel level)
        {
            if (makeData == null)
                throw new ArgumentNullException("makeData");

            var block = makeData.CoreObject;
            // Throws InvalidOperationException for a deleted block before any collection is
            // changed.
            VerifyIsNotDeleted(block);

            // A MakeSequence level handles the sequence and returns, so CheckOnly is tested only
            // when MakeSequence is absent. AdvancedCheck additionally adds the body.
            if (level.HasAny(MakeLevel.MakeSequence))
            {
                if (level.HasAny(MakeLevel.AdvancedCheck))
                    AddToBodiesToMake(block);

                if (m_TouchSeq != null)
                    m_TouchSeq.Add(block); // collect sequence out of date, can be changed later on
                else
                {
                    // If unknown interface types resolve, collecting restarts and this block is
                    // not touched. This path is reached only when blocks are touched directly,
                    // never when they are queued.
                    if (makeData.InterfaceTypeUnknown &&
                        ((IBlockInterfaceCompile) InterfaceModelHelper.GetBlockInterfaceInternal(block)).TryResolveInvalidTypes())
                    {
                        m_Collector.RestartCollecting(); // block type might have changed (FC<->FB) due to interface migration based on kbac
                        return;
                    }

                    TouchSequence(block);
                }
                return;
            }

            if (level.HasAny(MakeLevel.CheckOnly))
                AddToBodiesToMake(block);
        }

        public void OnBlockNumberChanged(IIECPLObject block)
        {
            CollectBlock(block.CoreObject);
        }

        public void PostProcessing(PEHashSet<ICoreObject> generatedIDBs = null)
        {
            // Nothing to do when blocks were touched directly or the queue was already processed.
            if (m_TouchSeq == null)
                return;

            // Creates a new map, discarding any earlier one, before the queued blocks are
            // replayed.
            PrepareTouchSeq();

            foreach (var block in m_TouchSeq)
            {
                // Blocks in generatedIDBs are skipped; a null set skips none.
                if ((generatedIDBs == null || !generatedIDBs.Contains(block)))
                    TouchSequence(block);
            }

            // Clearing the queue makes a second call a no-op.
            m_TouchSeq = null;
        }

        void PrepareTouchSeq()
        {
            // very old code creates as many sequence numbers as needed, so the map can be based on the maximum before make
            var nrOfMakeSequences = MakeUtilities.GetMakeSequenceCount(m_Target);
            // Capacity is half the stored sequence count but at least 1; for example, 10 gives 5,
            // and 0 or 1 gives 1.
            m_SeqMap = new SortedList<ushort, ushort>(Math.Max(nrOfMakeSequences / 2, 1));
        }

        void TouchSequence(ICoreObject block)
        {
            ushort seq, idx;
            // Reads the block's sequence number and its index within that sequence.
            MakeUtilities.RetrieveSeqNoAndIndex(block, out seq, out idx);

            // For sequence 0, the block is routed by index into the IDB set or the block list, or,
            // at index 0, by its kind; nothing goes into m_SeqMap.
            if (seq == 0)
            {
                if (idx == 1 || idx > 2) // idx1 or too big db-number; idx2 shares a new sequence with normal DB
                    m_OutOfDateIDBsSeq0.Add(block);
                else if (idx != 0)
                    m_OutOfDateBlocksSeq0.Add(block);
                else if (!block.IsDeleted)
                {
                    // At index 0, a non-deleted code block is listed. Any other block, unless it
                    // is an IDB of an unsupported source, must be a library element (else
                    // InvalidOperationException) and is set to MakeLevel.Uncheck.
                    if (block.IsCodeBlockData())
                        m_OutOfDateBlocksSeq0.Add(block);
                    else if (!IsIdbOfUnsupportedBlock(block))
                    {
                        VerifyIsLibElement(block);
                        MakeUtilities.SetMakeLevel(block, MakeLevel.Uncheck, false);
                    }
                }

                return;
            }

            ushort oldIdx;

            // Keeps the minimum index per sequence. For example, indices 5 then 3 for sequence 7
            // leave 7→3, and a later 9 still leaves 3.
            if (m_SeqMap.TryGetValue(seq, out oldIdx))
                idx = Math.Min(oldIdx, idx);

            m_SeqMap[seq] = idx;
        }

        /// <summary>
        /// Checks that the specified block is not deleted.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <exception cref="System.InvalidOperationException">
        /// </exception>
        static void VerifyIsNotDeleted(ICoreObject block)
        {
            if (block.IsDeleted)
                throw new InvalidOperationException(block.GetName() + ": is already deleted!");
        }
        /// <summary>
        /// True only for a data block whose source object exists and has an unsupported state; any
        /// other block gives false.
        /// </summary>
        static bool IsIdbOfUnsupportedBlock(ICoreObject block)
        {
            var idb = IecplUtilities.GetIECPLObject(block) as IDataBlock;
            var osblock = (idb != null) ? idb.SourceObject : null;

            return osblock != null && !osblock.ObjectState.IsSupported;
        }

        static void VerifyIsLibElement(ICoreObject block)
        {
            if (!block.IsLibElement())
                throw new InvalidOperationException(block.GetName() + ": is must be a lib element!");
        }

        /// <summary>
        /// Collects blocks with different code pages
        /// </summary>
        /// <remarks>This method can be removed when recompileOutOfDateCodeBlocks is set always as done by builder</remarks>
        void CollectBlocksWithDifferentCodePage()
        {
            // Selects code blocks whose culture is set and differs from the current code page,
            // with a make level of at least None; each is added as a body if it is in the
            // selection.
            var strQuery = m_Target.SelectCodeBlocks()
                + " WHERE block.ICoreAttributes.Culture <> ''" +
                "   AND block.ICoreAttributes.Culture <> $curCulture" +
                "   AND block.IMakeData.Level >= Enum(MakeLevel.None)" ;

            IQueryExpression query = m_Target.Context.CreateQuery(strQuery);
            query.Parameters["curCulture"].Value =  MakeContext.CurrentCodePage;

            foreach (var block in m_Target.RunQuery(query))
                AddToBodiesToMake(block);
        }

        /// <summary>
        /// Collects blocks with extension memory
        /// </summary>
        /// <remarks>This method can be removed when recompileOutOfDateCodeBlocks is set always as done by builder</remarks>
        void CollectBlocksWithExtensionMemory()
        {
            // Runs only when the selection asks to reset extension memory.
            if (!MakeContext.Selection.ResetExtensionMemory)
                return;

            var classNames = new[] { "CodeBlockData", "DataBlockData" };
            var strQuery = m_Target.SelectBlocks(classNames)
                + " WHERE block.IMakeData.InterfaceState >= Enum(InterfaceState.ExtensionMemoryActive)" +
                "   AND block.IMakeData.Level >= Enum(MakeLevel.None)";

            foreach (var block in m_Target.RunQuery(strQuery))
            {
                var makeData = block.GetAttributeSet<IMakeData>();
                // The query narrows by interface state, and this call confirms extension memory is
                // in use. Only then is the interface marked and the block collected with
                // MakeSequence, so it is queued or touched.
                if (InterfaceModelHelper.GetBlockInterfaceInternal(block).IsExtensionMemoryUsed)
                {
                    MakeUtilities.SetMakeInterface(block, true);
                    CollectBlock(makeData, MakeLevel.MakeSequence);
                }
            }
        }

        void AddToBodiesToMake(ICoreObject block)
        {
            if (MakeContext.Selection.InSelection(block))
                m_BodiesToMake.Add(block);
        }

        /// <summary>
        /// Collects blocks with missing additional binary
        /// </summary>
        /// <remarks>This method can be removed when recompileOutOfDateCodeBlocks is set always as done by builder</remarks>
        void CollectBlocksForAdditionalBinaries()
        {
            // Classic PLCs skip all additional-binary handling.
            if (PLC.IsClassicPLC)
                return;

            // Marks first when either binary kind is supported, then removes the binaries of each
            // kind that is not supported.
            if (MakeContext.SimulationSupported || MakeContext.VPlcSupported)
                MarkCodeBlocksForAdditionalBinary();

            if (!MakeContext.SimulationSupported)
                RemoveAdditionalBinaryFromCodeBlocks(PlusBinaryType.Simulation);

            if (!MakeContext.VPlcSupported)
                RemoveAdditionalBinaryFromCodeBlocks(PlusBinaryType.VPlc);

        }

        void MarkCodeBlocksForAdditionalBinary()
        {
            var strQuery = PLC.SelectBlocks<IPlusCodeBlock>() //all plus codeblocks
                + " WHERE block.IGeneralBlockSourceData.CompileArtifacts = Enum(CompileNeededFor.UpToDate)"; // exclude out of date blocks, these ones are compiled
            var targetSeed = ((IPlusPlcSecurityInfo)PLC.VersionInfo).TargetSeed;

            // Each listed block is marked once per supported kind; a false return is logged as a
            // message, not thrown.
            foreach (var block in PLC.RunQuery(strQuery).OfType<IPlusCodeBlock>())
            {
                if (MakeContext.SimulationSupported)
                {
                    if (!block.MarkCodeBlockForAdditionalBinary(targetSeed, PlusBinaryType.Simulation))
                        Log.RecordAdditionalMessage(block, "BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
                }
                // VPlc binaries are not marked when the PLC itself is a VPlc.
                if (!MakeContext.PLC.IsVPlc && MakeContext.VPlcSupported)
                {
                    if(!block.MarkCodeBlockForAdditionalBinary(targetSeed, PlusBinaryType.VPlc))
                        Log.RecordAdditionalMessage(block, "BL_VPLC_SUPPORT_BINARY_NOT_APPLIED");
                }
            }
        }

        void RemoveAdditionalBinaryFromCodeBlocks(PlusBinaryType binaryType)
        {
            var member = binaryType == PlusBinaryType.VPlc ? "ToVPlc" : "ToSimulation";
            // Selects the ToVPlc or ToSimulation binary objects under the loadable binaries of
            // code blocks whose VersionId equals Guid.Empty.
            var strQuery = "USING Siemens.Automation.ObjectFrame  USING Siemens.Simatic.Lang.Model.Blocks USING Siemens.Simatic.Lang.Model.Idents USING Siemens.Simatic.Lang.Model.Structures USING Siemens.Simatic.Lang.Model.OOP" +
                           " SELECT additinalBinary.OBJECTS FROM OBJECTS (" + m_Target.GetObjectType().FullName + ") ta, " +
                           " ta->SWObjectsBelongingToMe<CodeBlockData> block, " +
                           " block->LoadableBinaries<LoadablePlusCodeBlockData> bin, " +
                           " bin->" + member +
                           " additinalBinary WHERE block.ICoreTypeObjectAttributes.VersionId = $emptyGuid";

            var context = m_Target.Context;
            var query = context.CreateQuery(strQuery);
            query.Parameters["emptyGuid"].Value = Guid.Empty;

            var objectsToRemove = new List<ICoreObject>();
            objectsToRemove.AddRange(m_Target.RunQuery(query));

            // Iterates backwards so RemoveAt(i) does not shift entries not yet visited.
            for (int i = objectsToRemove.Count; --i >= 0;)
            {
                var block = objectsToRemove[i];
                // Two GetParent steps walk from the additional binary up to its code block.
                var codeBlock = IecplUtilities.GetIECPLObject(block.GetParent().GetParent());
                if (codeBlock.ObjectState.IsUserReadOnly || !codeBlock.IsSupported(true) )
                {
                    //Object is read only or device does not support a block, do not remove the empty additional binary but message
                    objectsToRemove.RemoveAt(i);
                    // For VPlc, the message is logged only when the PLC scope is VPlc; the
                    // simulation message is always logged.
                    if (binaryType == PlusBinaryType.VPlc)
                    {
                        if (PLC.PlcScope == PlcScope.VPlc)
                            Log.RecordAdditionalMessage(codeBlock, "BL_VPLC_SUPPORT_BINARY_NOT_APPLIED");
                    }
                    else
                        Log.RecordAdditionalMessage(codeBlock, "BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
                    continue; 
                }
                

                codeBlock.TimeStamps.Set(TimestampType.CodeModified, default(DateTime)); //reset the timestamp as the binary is invalid now and needs code generation and make
            }
            if (objectsToRemove.Count > 0)
            {
                // The owning code blocks are gathered before the binaries are deleted.
                IIECPLObject[] cbs = (from b in objectsToRemove
                                      let parent = b?.GetParent()?.GetParent()
                                      select parent != null ? IecplUtilities.GetIECPLObject(parent) : null).ToArray();
                m_Target.Context.DeleteObjects(objectsToRemove.ToArray());
                foreach(var cb in cbs)
                {
                    // Only code blocks left in the modified state get their load memory length
                    // refreshed and size cached again.
                    if (cb.CurrentChangeState == ChangeState.Modified)
                    {
                        ((IPlusCodeBlock)cb).RefreshLoadMemoryLength();
                        cb.CacheLoadMemorySize(true);
                    }
                }
            }
        }
    }
}
