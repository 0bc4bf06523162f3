/*
 * Picks the statement-level transfer function provider for a SectionLanguage, so each language can
 * have its own.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Config
{
    internal interface IStatementTransferFunctionsProviderConfig<TValueSet>
    {
        IStatementTransferFunctionsProvider<TValueSet> GetStatementTransferFunctionsProvider(SectionLanguage sectionLanguage);
    }
}
