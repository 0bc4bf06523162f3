using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    /// <summary>
    /// Block languages whose compile units are a proper subset of IL (STL and classic FLD networks).
    /// BlockMigrationInfo casts a member to ProgrammingLanguage and compares it with the block's
    /// language, so each member carries the ProgrammingLanguage value of its name (LAD is 2 in both
    /// copies of ProgrammingLanguage).
    /// </summary>
    internal enum ProperSubsetOfIL
    {
        LAD = ProgrammingLanguage.LAD,
    }
}
