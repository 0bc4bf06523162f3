/*
 * Builds a control flow graph of block sequences for one block. Each of the three entry points
 * lazily creates and caches a BlockMigrationInfo, filling its labels, jumps and block exits once.
 * It then asks that info for a sequence manager, links jumps to labels, block exits and the last
 * sequence to the exit sequence, and can strip sequences not reachable from the entry. The
 * variants differ only in restricting compile units or in cutting fall-through edges into labels.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal class ControlFlowGraphFactory : IControlFlowGraphFactory
    {
        readonly IBlock m_Block;
        readonly ProgrammingLanguage m_OriginalLanguage;
        readonly IStatementProvider m_StatementProvider;
        /// <summary>
        /// Created on the first graph request and reused by later ones, so FillLabelsJumpsBEs runs
        /// at most once per factory; block, language and provider are fixed at construction, so the
        /// cached info stays consistent with them.
        /// </summary>
        BlockMigrationInfo m_BlockMigrationInfo = null;

        /// <summary>
        /// Chains to the three-argument constructor with a null provider, then replaces it with a
        /// default provider combining caching STL and FLD providers and an on-demand BRIVOBEX
        /// provider; the readonly field can still be assigned here because this is a constructor
        /// body.
        /// </summary>
        public ControlFlowGraphFactory(IBlock block, ProgrammingLanguage originalLanguage) : this(block, originalLanguage, null)
        {
            CachingStlStatementProviderDecorator awlStatementProvider = new CachingStlStatementProviderDecorator(new OnDemandAwlStatementProvider());
            CachingFldStatementProviderDecorator fldStatementProvider = new CachingFldStatementProviderDecorator(new OnDemandFldStatementProvider());
            OnDemandBrivobexStatementProvider onDemandBrivobexStatementProvider = new OnDemandBrivobexStatementProvider();

            m_StatementProvider = new DefaultStatementProvider(awlStatementProvider, fldStatementProvider, onDemandBrivobexStatementProvider);
        }

        /// <summary>
        /// Stores the given provider as is; a null passed here reaches BlockMigrationInfo
        /// unchanged.
        /// </summary>
        public ControlFlowGraphFactory(IBlock block, ProgrammingLanguage originalLanguage, IStatementProvider statementProvider)
        {
            m_Block = block;
            m_OriginalLanguage = originalLanguage;
            this.m_StatementProvider = statementProvider;
        }

        /// <summary>
        /// Creates the Control flow graph. For STL extracts block statements with given programming language.
        /// </summary>
        /// <returns></returns>
        public IBlockControlFlowGraph CreateGraphCompleteJumpAnalysis(UnreachableCodeAnalysis unreachableCodeAnalysis = UnreachableCodeAnalysis.None)
        {
            if (m_BlockMigrationInfo == null)
            {
                m_BlockMigrationInfo = new BlockMigrationInfo(m_Block, m_OriginalLanguage, m_StatementProvider);
                m_BlockMigrationInfo.FillLabelsJumpsBEs(0);
            }
            // Passes null where the restricted variant passes its compile-unit set.
            BlockSequenceManager sequenceManager = m_BlockMigrationInfo.CreateSequenceBlocks(null);
            // Linking must precede the reachability pass, because MarkSuccessor walks successor
            // edges from the entry sequence; without jump edges, label targets would look
            // unreachable and be deleted.
            sequenceManager.LinkAllSequences();

            // With the default UnreachableCodeAnalysis.None, unreachable sequences stay in the
            // graph.
            if (unreachableCodeAnalysis == UnreachableCodeAnalysis.Remove)
            {
                sequenceManager.MarkReachableAndDeleteNonReachableBlocks();
            }

            return sequenceManager;
        }

        /// <summary>
        ///  Largely a duplicate of CreateGraphCompleteJumpAnalysis
        ///  except taking an extra step to only pass along the restricted info to CreateSequnceBlocks
        /// </summary>
        /// <param name="unreachableCodeAnalysis"></param>
        /// <returns></returns>
        public IBlockControlFlowGraph CreateGraphCompleteJumpAnalysisRestrictedCompileunit(HashSet<int> compileunitHashset, UnreachableCodeAnalysis unreachableCodeAnalysis = UnreachableCodeAnalysis.None)
        {
            if (m_BlockMigrationInfo == null)
            {
                m_BlockMigrationInfo = new BlockMigrationInfo(m_Block, m_OriginalLanguage, m_StatementProvider);
                m_BlockMigrationInfo.FillLabelsJumpsBEs(0);
            }
            BlockSequenceManager sequenceManager = m_BlockMigrationInfo.CreateSequenceBlocks(compileunitHashset);
            // Runs the same three linking steps, in the same order, that LinkAllSequences
            // performs.
            sequenceManager.LinkJumpsToLabels(false);           
            // Link BlockExit to ExitSequence
            sequenceManager.LinkBlockExitToExitSequence();
            // Link last Sequence to ExitSequence
            sequenceManager.LinkLastBlockToExitSequence();

            if (unreachableCodeAnalysis == UnreachableCodeAnalysis.Remove)
            {
                sequenceManager.MarkReachableAndDeleteNonReachableBlocks();
            }

            return sequenceManager;
        }



        /// <summary>
        /// Creates the Control flow graph. For STL extracts block statements with given programming language.
        /// </summary>
        /// <returns></returns>
        public IBlockControlFlowGraph CreateGraphJumpsToLabelsOnly(UnreachableCodeAnalysis unreachableCodeAnalysis = UnreachableCodeAnalysis.None)
        {
            if (m_BlockMigrationInfo == null)
            {
                m_BlockMigrationInfo = new BlockMigrationInfo(m_Block, m_OriginalLanguage, m_StatementProvider);
                m_BlockMigrationInfo.FillLabelsJumpsBEs(0);
            }
            BlockSequenceManager sequenceManager = m_BlockMigrationInfo.CreateSequenceBlocks(null);
            sequenceManager.LinkAllSequences();
            // Runs after linking so jump edges already exist: for each label sequence with a
            // positive SequenceId it drops the edge from the sequence stored just before it,
            // unless that sequence jumps to the label. Example: if sequence 3 falls into label
            // sequence 4 without jumping to its label, the 3 to 4 edge is removed and 4 is reached
            // only through jumps.
            sequenceManager.RemoveSerialWayToLabels();

            // Reachability is computed on the already cut graph, so a label reached only by
            // falling into it is deleted here as well.
            if (unreachableCodeAnalysis == UnreachableCodeAnalysis.Remove)
            {
                sequenceManager.MarkReachableAndDeleteNonReachableBlocks();
            }

            return sequenceManager;
        }
    }
}
