/*
 * Definition provider for FLD statements that returns an empty sequence of plus DB register
 * definitions for every statement, without inspecting it.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    internal class LegacyFldPlusDBRegisterDefintionsProvider : IDefinitionProvider<PlusDBRegisterDefinition>
    {
        /// <inheritdoc />
        public IEnumerable<PlusDBRegisterDefinition> GetDefinitions(IAnalyzerStatement statement)
        {
            // When this provider is chosen for FLD, FLD statements add nothing to a
            // DefinitionCollector's result.
            return Enumerable.Empty<PlusDBRegisterDefinition>();
        }

        /// <inheritdoc />
        public SectionLanguage Language { get { return SectionLanguage.Fld; } }
    }
}
