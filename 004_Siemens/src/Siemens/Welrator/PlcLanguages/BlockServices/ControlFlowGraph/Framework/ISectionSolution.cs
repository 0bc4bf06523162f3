/*
 * Section solutions carry In and Out value sets. The initializer fills a solution from the border
 * values, and the statement-based form also holds the section's statements.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal interface ISectionSolutionInitializer<TValueSet, TSolution>
    {
        void InitializeSectionSolution(TSolution sectionSolution, TValueSet vBorder);
    }

    /// <summary>
    /// Is an ICompileUnitSection itself and also exposes a settable one through CompileUnitSection.
    /// </summary>
    internal interface ISectionSolution<TValueSet> : ICompileUnitSection
    {
        ICompileUnitSection CompileUnitSection { get; set; }
        TValueSet In { get; set; }
        TValueSet Out { get; set; }
        /// <summary>
        /// TValueSet has no constraint, so this method is the only equality test the interface
        /// offers for it.
        /// </summary>
        bool HaveEqualValues(TValueSet lhs, TValueSet rhs);
    }

    internal interface IStatementBasedSectionSolution<TValueSet> : ISectionSolution<TValueSet>
    {
        ICollection<IAnalyzerStatement> Statements { get; set; }
    }
}
