using System;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    /// <summary>
    /// Powers of two, so several can be requested at once; Label | Jumps is 3.
    /// </summary>
    [Flags]
    public enum FillLineFlag
    {
        Label = 1, // L
        Jumps = 2, // Jumps
        BlockExits = 4, // O
        OpenDBs = 8, // D
        PartialDB = 16, // P
        Calls = 32, // C
    }
}
