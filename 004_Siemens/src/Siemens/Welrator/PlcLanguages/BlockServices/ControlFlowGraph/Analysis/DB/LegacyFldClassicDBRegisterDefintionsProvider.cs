/*
 * Definition provider for FLD statements that returns an empty sequence of classic DB register
 * definitions for every statement. A DefinitionCollector that selects it for FLD statements
 * therefore collects nothing from them.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    internal class LegacyFldClassicDBRegisterDefintionsProvider : IDefinitionProvider<ClassicDBRegisterDefinition>
    {
        /// <inheritdoc />
        public IEnumerable<ClassicDBRegisterDefinition> GetDefinitions(IAnalyzerStatement statement)
        {
            // The statement is not inspected, so null is accepted as well.
            return Enumerable.Empty<ClassicDBRegisterDefinition>();
        }

        /// <inheritdoc />
        public SectionLanguage Language { get { return SectionLanguage.Fld; } }
    }
}
