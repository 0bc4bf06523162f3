/*
 * Yields the definitions of type TDefinition that one analyzer statement makes, and reports the
 * section language it serves.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal interface IDefinitionProvider<TDefinition>
    {
        IEnumerable<TDefinition> GetDefinitions(IAnalyzerStatement statement);

        SectionLanguage Language { get; }
    }
}
