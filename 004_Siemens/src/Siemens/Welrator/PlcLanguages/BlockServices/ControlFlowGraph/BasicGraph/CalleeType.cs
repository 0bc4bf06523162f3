/*
 * Values start at 1, so default(CalleeType) matches no member.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal enum CalleeType
    {
        FC = 1,
        FB = 2,
        Multiinstance = 3
    }
}
