/*
 * Three NFL actions; IGNORE is value 0, so it is the default.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions
{
    internal enum NFLBehavior
    {
        IGNORE,
        SET,
        RESET,
    }
}
