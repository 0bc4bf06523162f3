/*
 * Builds a per-section register analysis result for one block control flow graph by chaining
 * injected analyzers. A full liveness pass fills each section's In, Out and statements. A
 * definition pass then runs from a start state derived from the entry section's In. An accu2-only
 * liveness pass, which needs that definition graph, merges its sets into In and Out. The
 * definition pass is repeated because the entry In may have changed. The passes share the section
 * builders and the latest definition graph, so they must run in this order.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers
{
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Liveness;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.ApiModel;

    internal class RegisterAnalyzer : IAnalyzer<Mc7RegisterSet, RegisterAnalyzedSolution>
    {
        /// <summary>
        /// One builder per section, keyed by SectionId. It is rebuilt at the start of each Analyze
        /// call and receives the output of every pass.
        /// </summary>
        private IDictionary<int, RegisterAnalyzedSolution> m_SectionBuilders;

        private readonly IBlockControlFlowGraph m_BlockControlFlowGraph;

        /// <summary>
        /// Factories are injected so each Analyze call gets new analyzer instances bound to this
        /// graph.
        /// </summary>
        private readonly Func<IBlockControlFlowGraph, IAnalyzer<Mc7RegisterSet, LivenessSectionSolution>> m_CreateLivenessAnalyzer;

        private readonly Func<IBlockControlFlowGraph, IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>>, IAnalyzer<Mc7RegisterSet, LivenessSectionSolution>> m_CreateAccu2OnlyLivenessAnalyzer;

        private readonly Func<IBlockControlFlowGraph, IAnalyzer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>>> m_CreateRegisterDefinitionAnalyzer;

        /// <summary>
        /// Latest definition result. ComputeDefinedRegisters writes it,
        /// PerformAccu2LivenessAnalyses reads it, and CleanUp drops it.
        /// </summary>
        private IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>> m_RegisterDefinitionGraph;

        public RegisterAnalyzer(
            IBlockControlFlowGraph blockControlFlowGraph,
            Func<IBlockControlFlowGraph, IAnalyzer<Mc7RegisterSet, LivenessSectionSolution>> createLivenessAnalyzer,
            Func<IBlockControlFlowGraph, IAnalyzedBlockControlFlowGraph<StatementBasedSectionSolution<RegisterDefinitionState>>, IAnalyzer<Mc7RegisterSet, LivenessSectionSolution>> createAccu2OnlyLivenessAnalyzer,
            Func<IBlockControlFlowGraph, IAnalyzer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>>> createRegisterDefinitionAnalyzer
            )
        {
            m_BlockControlFlowGraph = blockControlFlowGraph;
            m_CreateLivenessAnalyzer = createLivenessAnalyzer;
            m_CreateAccu2OnlyLivenessAnalyzer = createAccu2OnlyLivenessAnalyzer;
            m_CreateRegisterDefinitionAnalyzer = createRegisterDefinitionAnalyzer;
        }

        /// <summary>
        /// Runs all passes and wraps the filled builders in a new analyzed graph. The order is
        /// required: the start value needs liveness In, the accu2 pass needs the first definition
        /// graph, and the second definition pass sees the entry In after the accu2 merge.
        /// </summary>
        public IAnalyzedBlockControlFlowGraph<RegisterAnalyzedSolution> Analyze(Mc7RegisterSet vBorder)
        {
            CreateBuilders();
            PerformLivenessAnalyses();
            ComputeDefinedRegisters(GetDefinedRegistersStartValue());
            PerformAccu2LivenessAnalyses();
            // Recomputed because the accu2 merge can add registers to the entry section's In,
            // which changes the start value.
            ComputeDefinedRegisters(GetDefinedRegistersStartValue());
            // The list is taken before CleanUp so the returned graph holds the builders
            // themselves.
            var sections = m_SectionBuilders.Values.ToList();
            CleanUp();

            return new AnalyzedBlockControlFlowGraph<Mc7RegisterSet, RegisterAnalyzedSolution>(m_BlockControlFlowGraph, sections);
        }

        private void CreateBuilders()
        {
            m_SectionBuilders = new Dictionary<int, RegisterAnalyzedSolution>();
            foreach (ICompileUnitSection section in m_BlockControlFlowGraph.Sections)
            {
                // Dictionary.Add throws if two sections share a SectionId.
                m_SectionBuilders.Add(section.SectionId, new RegisterAnalyzedSolution() { CompileUnitSection = section });
            }
        }

        private void CleanUp()
        {
            m_RegisterDefinitionGraph = null;
        }

        private void PerformLivenessAnalyses()
        {
            IAnalyzer<Mc7RegisterSet, LivenessSectionSolution> livenessAnalyzer = m_CreateLivenessAnalyzer(m_BlockControlFlowGraph);
            // The analysis starts from an empty register set as its boundary value.
            IAnalyzedBlockControlFlowGraph<LivenessSectionSolution> livenessAnalysisGraph = livenessAnalyzer.Analyze(Mc7RegisterSet.Empty);
            foreach (LivenessSectionSolution sectionSolution in livenessAnalysisGraph.Sections)
            {
                RegisterAnalyzedSolution builder = GetSectionBySectionId(sectionSolution.SectionId);
                // These assignments replace any earlier values, so this pass must come before the
                // accu2 merge.
                builder.In = sectionSolution.In;
                builder.Out = sectionSolution.Out;
                builder.Statements = sectionSolution.Statements;
            }
        }

        private void PerformAccu2LivenessAnalyses()
        {
            IAnalyzer<Mc7RegisterSet, LivenessSectionSolution> livenessAnalyzer =
                m_CreateAccu2OnlyLivenessAnalyzer(m_BlockControlFlowGraph, m_RegisterDefinitionGraph);
            IAnalyzedBlockControlFlowGraph<LivenessSectionSolution> livenessAnalysisGraph =
                livenessAnalyzer.Analyze(Mc7RegisterSet.Empty);

            foreach (LivenessSectionSolution sectionSolution in livenessAnalysisGraph.Sections)
            {
                RegisterAnalyzedSolution builder = GetSectionBySectionId(sectionSolution.SectionId);
                // Merged with | instead of assigned, so the sets written by the first liveness
                // pass are combined with the accu2 results rather than lost.
                builder.In |= sectionSolution.In;
                builder.Out |= sectionSolution.Out;
            }
        }

        private void ComputeDefinedRegisters(RegisterDefinitionState vEntry)
        {
            IAnalyzer<RegisterDefinitionState, StatementBasedSectionSolution<RegisterDefinitionState>> definitionAnalyzer = m_CreateRegisterDefinitionAnalyzer(m_BlockControlFlowGraph);
            // Each call replaces the stored graph, so after Analyze's second call only the latest
            // result is kept.
            m_RegisterDefinitionGraph = definitionAnalyzer.Analyze(vEntry);
            foreach (StatementBasedSectionSolution<RegisterDefinitionState> registerDefinedSolution in m_RegisterDefinitionGraph.Sections)
            {
                RegisterAnalyzedSolution builder = GetSectionBySectionId(registerDefinedSolution.SectionId);
                builder.RegisterDefinitionIn = registerDefinedSolution.In;
                builder.RegisterDefinitionOut = registerDefinedSolution.Out;
            }
        }

        private RegisterAnalyzedSolution GetSectionBySectionId(int sectionId)
        {
            // Throws KeyNotFoundException if an analyzer reports a section id that CreateBuilders
            // did not register.
            return m_SectionBuilders[sectionId];
        }

        private RegisterDefinitionState GetDefinedRegistersStartValue()
        {
            // The start value is built from whatever In the entry section holds at call time, so
            // its result differs before and after the accu2 merge.
            RegisterAnalyzedSolution entryBuilder = GetSectionBySectionId(m_BlockControlFlowGraph.EntrySection.SectionId);
            return new RegisterDefinitionStateBuilder(entryBuilder.In).Build();
        }
    }
}
