/*
 * Flags enum: Unknown is zero and each other state is its own bit, so states combine, e.g.
 * Defined0 | Defined1 is 6.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
    [Flags]
    internal enum RLODefinitionState
    {
        Unknown = 0,
        Unchanged = 1 << 0,
        Defined0 = 1 << 1,
        Defined1 = 1 << 2,
        Ambiguous = 1 << 3,
    }
}
