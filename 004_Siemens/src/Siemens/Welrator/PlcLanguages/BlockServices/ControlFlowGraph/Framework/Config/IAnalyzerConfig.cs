/*
 * Gives an analysis its parts: a transfer function calculator per SectionLanguage, a section
 * solution initializer, and the MeetOperator that builds a section's In set.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config
{
    internal interface IAnalyzerConfig<TValueSet, TSolution>
    {
        ITransferFunctionCalculator<TValueSet, TSolution> GetTransferFunctionCalculator(SectionLanguage sectionLanguage);

        ISectionSolutionInitializer<TValueSet, TSolution> SectionSolutionInitializer { get; }
        
        MeetOperator<TValueSet, TSolution> MeetOperator { get; }
    }
}
