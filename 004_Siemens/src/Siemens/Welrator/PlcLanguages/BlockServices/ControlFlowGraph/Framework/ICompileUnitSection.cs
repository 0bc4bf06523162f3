namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    /// <summary>
    /// The compile unit section of the PLC languages (implemented by BlockSequence and RegisterAnalyzedSolution, extended by ISectionSolution).
    /// </summary>
    internal interface ICompileUnitSection
    {
        int SectionId { get; }

        int StartUid { get; }

        int EndUid { get; }

        bool HasStatements { get; }

        SectionLanguage Language { get; }

        bool IsEntrySection { get; }

        bool IsExitSection { get; }
    }
}
