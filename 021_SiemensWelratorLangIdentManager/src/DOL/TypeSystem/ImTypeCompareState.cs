/*
 * Flags: Match is 1, and differences combine, e.g. DifRid | DifName = 6.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    [Flags]
    internal enum ImTypeCompareState
    {
        Undef   = 0,

        Match   = 0x01,
        DifRid  = 0x02,
        DifName = 0x04,
        DifType = 0x08
    }
}
