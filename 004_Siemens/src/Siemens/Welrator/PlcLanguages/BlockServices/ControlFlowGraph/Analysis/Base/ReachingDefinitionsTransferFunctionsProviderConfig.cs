namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    using System.Collections.Generic;

    using Framework;

    /// <summary>
    /// Configuration for the ReachingDefinitionTransferFunctionsProvider. Maps the specific providers for each section type,
    /// able to handle the specific language statements.
    /// </summary>
    /// <typeparam name="TDefinition">The type of definition.</typeparam>
    internal class ReachingDefinitionsTransferFunctionsProviderConfig<TDefinition> :
        StatementTransferFunctionsProviderConfig<HashSet<TDefinition>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReachingDefinitionsTransferFunctionsProviderConfig{T}" /> class.
        /// </summary>
        /// <param name="statementTransferFunctionsProvider">The ReachingDefinitions STL and FLD transfer function statement provider.</param>
        public ReachingDefinitionsTransferFunctionsProviderConfig(
            IStatementTransferFunctionsProvider<HashSet<TDefinition>> statementTransferFunctionsProvider)
            : base(statementTransferFunctionsProvider, statementTransferFunctionsProvider, null)
        {
        }
    }
}
