using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    /// <summary>
    /// Builds the collectors of the DB register definitions (the OPN DB and the accesses that open a DB) of a block's statements.
    /// </summary>
    internal static class DBRegisterDefinitionsAnalyzerFactory
    {
        /// <summary>
        /// The definitions of a plus target: STL statements through the STL provider, FLD parts through the FLD one.
        /// </summary>
        public static DefinitionCollector<PlusDBRegisterDefinition> CreatePlusDefinitionsCollector(IEnumerable<IAnalyzerStatement> statements)
        {
            return new DefinitionCollector<PlusDBRegisterDefinition>(statements,
                new StlPlusDBRegisterDefintionsProvider(), new FldPlusDBRegisterDefintionsProvider());
        }
    }
}
