using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    /// <summary>
    /// Implements the IAnalyzerConfig interface.
    /// </summary>
    /// <typeparam name="TValueSet">The type of the statement value set. <see cref="ControlFlowGraph.Framework.Analyzer.Analyzer{TValueSet, TSolution}"/></typeparam>
    /// <typeparam name="TSolution">The type of the section solution <see cref="ControlFlowGraph.Framework.Analyzer.Analyzer{TValueSet, TSolution}"/></typeparam>
    internal class AnalyzerConfig<TValueSet, TSolution> : IAnalyzerConfig<TValueSet, TSolution>
    {
        private readonly ISectionSolutionInitializer<TValueSet, TSolution> m_SectionSolutionInitializer;
        private readonly SectionLanguageLookup<ITransferFunctionCalculator<TValueSet, TSolution>>
            m_TransferFunctionCalculatorLookUp;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyzerConfig{TValueSet,TSolution}"/> class.
        /// </summary>
        /// <param name="fldTfc">The FLD <see cref="ITransferFunctionCalculator{TValueSet,TSolution}"/></param>
        /// <param name="stlTfc">The STL <see cref="ITransferFunctionCalculator{TValueSet,TSolution}"/></param>
        /// <param name="brivobexTfc">The BRIVOBEX <see cref="ITransferFunctionCalculator{TValueSet,TSolution}"/></param>
        /// <param name="sectionSolutionInitializer">The <see cref="ISectionSolutionInitializer{TValueSet,TSolution}"/></param>
        /// <param name="meetOperator">The <see cref="MeetOperator{TValueSet,TSolution}"/></param>
        public AnalyzerConfig(ITransferFunctionCalculator<TValueSet, TSolution> fldTfc,
                              ITransferFunctionCalculator<TValueSet, TSolution> stlTfc,
                              ITransferFunctionCalculator<TValueSet, TSolution> brivobexTfc,
                              ISectionSolutionInitializer<TValueSet, TSolution> sectionSolutionInitializer,
                              MeetOperator<TValueSet, TSolution> meetOperator)
        {
            m_SectionSolutionInitializer = sectionSolutionInitializer;
            // The lookup resolves a section language to one of the three calculators passed in:
            // FLD, STL or BRIVOBEX.
            m_TransferFunctionCalculatorLookUp = new SectionLanguageLookup<ITransferFunctionCalculator<TValueSet, TSolution>>(fldTfc, stlTfc, brivobexTfc, null);

            MeetOperator = meetOperator;
        }

        /// <inheritdoc />
        public ITransferFunctionCalculator<TValueSet, TSolution> GetTransferFunctionCalculator(SectionLanguage sectionLanguage)
        {
            return m_TransferFunctionCalculatorLookUp.Get(sectionLanguage);
        }

        /// <inheritdoc />
        public ISectionSolutionInitializer<TValueSet, TSolution> SectionSolutionInitializer
        {
            get { return m_SectionSolutionInitializer; }
        }

        /// <inheritdoc />
        public MeetOperator<TValueSet, TSolution> MeetOperator { get; private set; }
    }
}
