/*
 * Language-neutral view of a statement: ids, display text, relevance flag and language, with a
 * generic way to get the language-specific object.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal interface IAnalyzerStatement
    {
        int Uid { get; }
        int CompileUnitId { get; }
        string DisplayString { get; }

        bool IsCodeRelevant { get; }

        SectionLanguage Language { get; }

        TStatement GetLanguageSpecificRepresentation<TStatement>() 
            where TStatement : class;
    }
}
