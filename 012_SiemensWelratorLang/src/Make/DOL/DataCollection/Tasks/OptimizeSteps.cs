/*
 * Flag set of four steps; All = 255 covers bits 1, 2, 4 and 8, plus four more bits.
 */
using System;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    [Flags]
    internal enum OptimizeSteps
    {
        SingleSequences = 1,
        CommonSequences = 2,
        TerminalSequences = 4,
        SingleSequencesFinal = 8,
        All = 255
    }
}
