/*
 * Four plain states; Unknown is value 0 and thus the default.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal enum DefinitionState
    {
        Unknown,
        Defined,
        Undefined,
        Ambiguous
    }
}
