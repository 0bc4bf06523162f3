/*
 * Wraps a BlockSequencer so that blocks collected during a make are grouped into make sequences
 * and the result is published. The constructor builds the sequencer from the collector's make
 * context, with the collector's CollectRecreatedBlock passed in as a callback. CollectBlock feeds
 * in ordinary blocks, and PrepareGeneratedBlocksPhase and CollectGeneratedBlock add generated
 * ones. PostProcessing then creates and stores the sequences, and SequencingDone drops the
 * sequencer once the result has been read.
 */
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Compilables = Siemens.Automation.Basics.Collections.Generic.PEList<Siemens.Welrator.Lang.Make.DOL.Compilable>;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    sealed class BlockSequencerWorkflow
    {
        public BlockSequencerWorkflow(MakeDataCollector collector, int blockCount = 32)
        {
            if (collector == null)
                throw new ArgumentNullException(nameof(collector));

            m_Collector = collector;

            // blockCount is not used here; it is only forwarded to the sequencer.
            m_Sequencer = new BlockSequencer(collector.MakeContext, collector.CollectRecreatedBlock, blockCount);
        }

        public Compilables AllBlocksToMake
        {
            // Stays null until the public PostProcessing has run; the internal overload never
            // fills it.
            get { return m_FinalResult; }
        }

        public void CollectBlock(Compilable block, IMakeData makeData)
        {
            // Blocks whose interface types were unknown first try to resolve them, so the
            // dependency evaluation below sees the resolved interface.
            if (makeData.InterfaceTypeUnknown)
            {
                var interfaceInternal = (IBlockInterfaceCompile) InterfaceModelHelper.GetBlockInterfaceInternal(block.CoreObject);
                interfaceInternal.TryResolveInvalidTypes();
            }

            // Only blocks not produced by a generator have their dependencies evaluated here;
            // generated blocks come in through CollectGeneratedBlock instead.
            if (block.GeneratorId == CompilableGenerator.None)
                m_Sequencer.EvaluateDependencies(block);
        }

        public bool HasDeletedTRef { get { return m_Sequencer.HasDeletedTRef; } }

        public void PostProcessing(PEHashSet<ICoreObject> generatedIDBs = null)
        {
            var seqs = m_Sequencer.CreateSequences();
            int numberOfMakeSequences;
            m_FinalResult = m_Sequencer.StoreSequences(seqs, generatedIDBs, out numberOfMakeSequences);
            // Stores the number of make sequences on the target. DeltaCompileCollector reads a
            // count back from the target with the matching GetMakeSequenceCount.
            MakeUtilities.SetMakeSequenceCount(m_Collector.Target, numberOfMakeSequences);
        }

        public void PrepareGeneratedBlocksPhase(ICompilableGenerator generator)
        {
            m_Sequencer.PrepareGeneratedBlocksPhase(generator);
        }

        public void CollectGeneratedBlock(Compilable block)
        {
            m_Sequencer.CollectGeneratedBlock(block);
        }

        /// <summary>
        /// Runs the same sequencing with no generated IDBs but only returns the result: neither
        /// AllBlocksToMake nor the target's sequence count is updated.
        /// </summary>
        internal Compilables PostProcessing()
        {
            var seqs = m_Sequencer.CreateSequences();
            int numberOfMakeSequences;
            return m_Sequencer.StoreSequences(seqs, null, out numberOfMakeSequences);
        }

        public void SequencingDone()
        {
            // After this, every member that uses the sequencer, HasDeletedTRef included, throws
            // NullReferenceException, so call it only once sequencing is finished.
            m_Sequencer = null;
        }

        readonly MakeDataCollector m_Collector;
        BlockSequencer m_Sequencer;
        Compilables m_FinalResult;
    }
}
