/*
 * Checks that blocks of one PLC are built in a legal make order relative to the types and instance
 * data blocks their interfaces use. Each block carries a make sequence number and an index within
 * that sequence, read through MakeUtilities. A used type is accepted when it sits earlier in the
 * same sequence, or in a sequence that the block's sequence depends on. LoadData builds those
 * cross-sequence dependencies on first need: it queries the target's blocks, inverts their
 * next-compile lists and closes them transitively. It then caches the result in m_SeqDependsOn for
 * every later check on the same instance.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Filter;
    using Siemens.Welrator.Lang.Block.Compiler;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Model.OOP;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Each instance is bound to one PLC, and the cached dependency map describes only that
    /// controller target.
    /// </summary>
    internal sealed class InterfaceDependencies : IInterfaceDependencies
    {
        /// <summary>
        /// Maps a make sequence number to the set of sequence numbers it depends on (directly or indirectly).
        /// </summary>
        private PEDictionary<ushort, PEHashSet<ushort>> m_SeqDependsOn;

        /// <summary>
        /// Defines the target to which this plc belongs. Controller target.
        /// </summary>
        private ICoreObject ControllerTarget
        {
            get { return this.PLC.ControllerTarget; }
        }

        /// <param name="plc">   ControllerTarget (PLC).</param>
        public InterfaceDependencies(VELVOTROInfo plc)
        {
            if (plc == null)
            {
                throw new ArgumentNullException("plc");
            }

            this.PLC = plc;
        }

        /// <summary>
        /// TIA controller target.
        /// </summary>
        public VELVOTROInfo PLC { get; }

        /// <summary>
        /// Verifies whether the sequence of the given idb is correct.
        /// </summary>
        /// <param name="idb">   Idb block instance.</param>
        /// <param name="sourceBlock"> Source block for given idb.</param>
        /// <returns>
        /// <c>true</c> if the idb sequence id directly follows the sequence id of the source block, otherwise <c>false</c>.
        /// </returns>
        bool IInterfaceDependencies.IsIDBSequenceCorrect(ICoreObject idb, ICoreObject sourceBlock)
        {
            if (idb == null)
            {
                throw new ArgumentNullException("idb");
            }

            // Objects of another target are refused because sequence numbers are only compared
            // within this target and its cached map.
            if (idb.GetTarget() != this.ControllerTarget)
            {
                throw new ArgumentException("Check for wrong target", "idb");
            }

            IMakeData mkData = idb.GetAttributeSet<IMakeData>();
            // A block whose make data names "RSE" as responsible client skips the order check and
            // counts as correct.
            if (mkData.ResponsibleClient == "RSE")
            {
                return true;
            }

            // When no source block is passed, it is resolved from the IDB itself, and an object
            // without a source is rejected as not being an IDB.
            if (sourceBlock == null)
            {
                sourceBlock = idb.GetSourceOfIDB();

                if (sourceBlock == null)
                {
                    throw new ArgumentException("not a IDB. Source block is missing", "idb");
                }
            }

            if (sourceBlock.IsTRef)
            {
                return true;
            }

            int makedSeqIdb = MakeUtilities.GetMakeSeqID(idb);
            int makedSeqBlk = MakeUtilities.GetMakeSeqID(sourceBlock);

            // The IDB must come exactly one step after its source: source 7 with IDB 8 gives true,
            // while IDB 9 or IDB 7 gives false.
            return makedSeqBlk + 1 == makedSeqIdb;
        }

        /// <summary>
        /// Get the sequence correct dependencies.
        /// </summary>
        /// <param name="block">   block instance where these operations will apply.</param>
        /// <returns>   Returns list of ICoreObject instances.</returns>
        List<ICoreObject> IInterfaceDependencies.IsSequenceOfDependenciesCorrect(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (block.GetTarget() != this.ControllerTarget)
            {
                throw new ArgumentException("Check for wrong target", "block");
            }

            // The returned list holds each offending used type, plus the block itself in the
            // add-on case, so an empty list means the order is correct.
            List<ICoreObject> errors = new List<ICoreObject>();

            // RSE code
            IMakeData mkData = block.GetAttributeSet<IMakeData>();
            if (mkData.ResponsibleClient == "RSE")
            {
                return errors;
            }

            // Get the make sequence number (SeqNo) and make index (SeqIndex) first
            ushort thisMakeSeqNo;
            ushort thisMakeSeqIndex;
            MakeUtilities.RetrieveSeqNoAndIndex(block, out thisMakeSeqNo, out thisMakeSeqIndex);

            // ushort.MaxValue marks a block without a valid sequence, and such a block yields an
            // empty list.
            if (thisMakeSeqNo == ushort.MaxValue)
            {
                // Skip this block, as invalid
                return errors;
            }

            bool doesRefersTypes = false;

            IEnumerable<ICoreObject> blocksUsedInInterface = InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(block, false, true, true);
            foreach (ICoreObject type in blocksUsedInInterface)
            {
                ushort otherMakeSeqNo;
                ushort otherMakeSeqIndex;
                MakeUtilities.RetrieveSeqNoAndIndex(type, out otherMakeSeqNo, out otherMakeSeqIndex);

                // Library elements are not ranked against this block; they are reported only when
                // both their sequence number and their index are non-zero.
                if (type.IsLibElement())
                {
                    if ((otherMakeSeqNo != 0) && (otherMakeSeqIndex != 0))
                    {
                        errors.Add(type);
                    }

                    continue;
                }

                // A used type without a valid sequence ends the check at once: the errors gathered
                // so far are returned, the remaining types are not examined and the add-on check
                // is skipped.
                if (otherMakeSeqNo == ushort.MaxValue)
                {
                    return errors;
                }

                doesRefersTypes = true;

                // Example for a block at SeqNo 4, SeqIndex 2: a type at sequence 5 is an error; a
                // type at sequence 4 is an error at index 2 or 3 and passes at index 1; a type at
                // sequence 3 passes only if sequence 4 depends on 3 in the loaded map.
                if (otherMakeSeqNo > thisMakeSeqNo)
                {
                    errors.Add(type);

                    continue;
                }

                if (otherMakeSeqNo == thisMakeSeqNo)
                {
                    if (otherMakeSeqIndex >= thisMakeSeqIndex)
                    {
                        errors.Add(type);
                    }

                    continue;
                }

                // The dependency map is loaded only when a type from a lower sequence needs it.
                LoadData();

                PEHashSet<ushort> seqDependsOn;
                // A sequence without an entry depends on nothing, so every lower-sequence type it
                // uses is reported.
                if (!m_SeqDependsOn.TryGetValue(thisMakeSeqNo, out seqDependsOn))
                {
                    errors.Add(type);
                }
                else
                {
                    if (!seqDependsOn.Contains(otherMakeSeqNo))
                    {
                        errors.Add(type);
                    }
                }
            }

            // A block in sequence 0 that uses at least one non-library type with a valid sequence
            // is reported itself.
            if ((doesRefersTypes) && (thisMakeSeqNo == 0))
            {
                errors.Add(block); // this is an add-on
            }

            return errors;
        }

        /// <summary>
        /// Determines whether is sequence correct for the given block with respect to the external type.
        /// </summary>
        /// <param name="block">   Type of the block.</param>
        /// <param name="externalType">   Type of the external.</param>
        /// <returns>
        /// <c>true</c> if externalType can be used within given block.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">block</exception>
        /// <exception cref="System.ArgumentNullException">externalType</exception>
        bool IInterfaceDependencies.IsSequenceCorrect(ICoreObject block, ICoreObject externalType)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (externalType == null)
            {
                throw new ArgumentNullException("externalType");
            }

            // Get the make sequence number (SeqNo) and make index (SeqIndex) first.
            ushort thisMakeSeqNo;
            ushort thisMakeSeqIndex;
            MakeUtilities.RetrieveSeqNoAndIndex(block, out thisMakeSeqNo, out thisMakeSeqIndex);

            ushort otherMakeSeqNo;
            ushort otherMakeSeqIndex;
            MakeUtilities.RetrieveSeqNoAndIndex(externalType, out otherMakeSeqNo, out otherMakeSeqIndex);

            // Unlike the list-based check, this one neither verifies the target nor skips RSE
            // blocks, and it ranks library elements like any other type.
            if (otherMakeSeqNo == thisMakeSeqNo)
            {
                return otherMakeSeqIndex < thisMakeSeqIndex;
            }

            // A type in sequence 0 is accepted from any other sequence; a block that is also in
            // sequence 0 is decided above by comparing indexes.
            if (otherMakeSeqNo == 0)
            {
                return true;    // because of FB_Blk.IIG.In_Out : ToolCasette
            ////    FB_Blk is "NOT_NEW"
            ////    ToolCasette is "IN_WORK"
            }

            if (otherMakeSeqNo > thisMakeSeqNo)
            {
                return false;
            }

            LoadData();

            PEHashSet<ushort> seqDependsOn;
            // A sequence without an entry in the map depends on nothing, so any lower sequence is
            // rejected.
            if (!m_SeqDependsOn.TryGetValue(thisMakeSeqNo, out seqDependsOn))
            {
                return false;
            }

            bool result = seqDependsOn.Contains(otherMakeSeqNo);

            return result;
        }

        /// <summary>
        /// Loads the sequence dependencies of the controller target once.
        /// </summary>
        private void LoadData()
        {
            // The map is built once per instance and never rebuilt, so model changes made after
            // the first load are not reflected.
            if (m_SeqDependsOn != null)
            {
                return;
            }

            // The query reads the target's code, data and user type blocks whose
            // RenameBlockingIdents is non-empty and whose SeqNo differs from the $seq parameter.
            // Rows are ordered by sequence, then index, and only columns 2 (SeqNo) and 4
            // (RenameBlockingIdents) are used below.
            string query = "USING Siemens.Automation.ObjectFrame  USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.Lang.Model.Idents USING Siemens.Welrator.Lang.Model.Structures USING Siemens.Welrator.Lang.Model.OOP SELECT block.ID, block.ICoreAttributes.Name, block.IMakeData.SeqNo, block.IMakeData.SeqIndex, block.IMakeData.RenameBlockingIdents FROM OBJECTS (" + ControllerTarget.GetObjectType().FullName + ") target,  target->SWObjectsBelongingToMe<CodeBlockData,DataBlockData,UserTypeData> block WHERE LEN(block.IMakeData.RenameBlockingIdents) <> 0 AND block.IMakeData.SeqNo <> $seq ORDER BY block.IMakeData.SeqNo, block.IMakeData.SeqIndex";

            ICoreContext context = ControllerTarget.Context;
            IQueryExpression queryExpression = context.CreateQuery(query);
            // Binding $seq to 0 keeps sequence 0 out of the source rows.
            queryExpression.Parameters["seq"].Value = (ushort)0;

            // The sequence count only presizes the dictionary.
            int sequenceCount = MakeUtilities.GetMakeSequenceCount(ControllerTarget);
            PEDictionary<ushort, List<ushort>> directDepSeqs = new PEDictionary<ushort, List<ushort>>(sequenceCount);

            using (IResultReader reader = context.ExecuteValueQuery(queryExpression, new ICoreObject[] { ControllerTarget }, default(GenericAccessMode), ReaderBehavior.Buffered))
            {
                while (reader.Read())
                {
                    ushort seqNo = (ushort)reader[2];
                    string renameBlockingIdents = (string)reader[4];
                    // Each row assigns rather than merges. When several blocks share a sequence,
                    // only the list from the last row read is kept, which given the ordering is
                    // the one with the highest SeqIndex.
                    directDepSeqs[seqNo] = MakeUtil.EnumerateNextCompileSeq(renameBlockingIdents).Select(seq => (ushort)seq).ToList();
                }
            }

            m_SeqDependsOn = EvaluateDependencies(directDepSeqs);
        }

        /// <summary>
        /// Evaluates the direct and indirect dependencies between make sequences.
        /// </summary>
        /// <param name="directDepSeqs">   Sequences following each sequence directly.</param>
        /// <returns>   For each sequence the sequences it depends on.</returns>
        internal static PEDictionary<ushort, PEHashSet<ushort>> EvaluateDependencies(PEDictionary<ushort, List<ushort>> directDepSeqs)
        {
            PEDictionary<ushort, PEHashSet<ushort>> seqDependsOn = new PEDictionary<ushort, PEHashSet<ushort>>();
            // The direct step inverts the follow-on lists into depends-on sets, and the indirect
            // step then widens each set transitively; the order matters because the second step
            // reads the first step's sets.
            EvaluateDirectDependenices(seqDependsOn, directDepSeqs);
            EvaluateIndirectDependencies(seqDependsOn);
            return seqDependsOn;
        }

        /// <summary>
        /// Example: {1: [2, 3], 2: [3]} becomes {2: {1}, 3: {1, 2}}; a sequence that appears only
        /// as an input key gets no entry unless some list names it.
        /// </summary>
        private static void EvaluateDirectDependenices(PEDictionary<ushort, PEHashSet<ushort>> seqDependsOn, PEDictionary<ushort, List<ushort>> directDepSeqs)
        {
            foreach (KeyValuePair<ushort, List<ushort>> entry in directDepSeqs)
            {
                ushort seqNo = entry.Key;
                foreach (ushort nextSeqNo in entry.Value)
                {
                    PEHashSet<ushort> dependencies;
                    if (!seqDependsOn.TryGetValue(nextSeqNo, out dependencies))
                    {
                        dependencies = new PEHashSet<ushort>();
                        seqDependsOn[nextSeqNo] = dependencies;
                    }

                    dependencies.Add(seqNo);
                }
            }
        }

        private static void EvaluateIndirectDependencies(PEDictionary<ushort, PEHashSet<ushort>> seqDependsOn)
        {
            // Keys are visited in ascending order, and each set is copied with ToList so it can be
            // extended while its snapshot is walked. Sets of lower keys are complete by the time a
            // higher key reads them, so the closure is full whenever dependencies have smaller
            // numbers than their dependents. Example: {1: {0}, 2: {1}, 3: {2}} ends as {1: {0}, 2:
            // {1, 0}, 3: {2, 1, 0}}.
            foreach (KeyValuePair<ushort, PEHashSet<ushort>> entry in seqDependsOn.OrderBy(pair => pair.Key))
            {
                PEHashSet<ushort> dependencies = entry.Value;
                foreach (ushort dependency in dependencies.ToList())
                {
                    PEHashSet<ushort> indirectDependencies;
                    if (seqDependsOn.TryGetValue(dependency, out indirectDependencies))
                    {
                        // The dependency's own set, already widened if its key is lower, is merged
                        // in; duplicates collapse in the hash set.
                        Collections.AddRange(dependencies, indirectDependencies);
                    }
                }
            }
        }
    }
}
