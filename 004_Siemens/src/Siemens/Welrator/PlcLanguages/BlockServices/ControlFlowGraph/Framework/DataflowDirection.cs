/*
 * Unknown is value 0, so an unset direction reads as Unknown.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal enum DataflowDirection
    {
        Unknown,
        Forward,
        Backward
    }
}
