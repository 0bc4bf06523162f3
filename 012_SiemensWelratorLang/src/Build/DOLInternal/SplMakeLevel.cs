/*
 * Flag set of make levels.
 */
using System;
using Siemens.Welrator.CompilerOp.Se.Build;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    [Flags]
    public enum SplMakeLevel
    {
        /// <summary>
        /// 511 sets bits 0 to 8, Externals through DeepCheck, excluding NotSupported and
        /// NotResponsible.
        /// </summary>
        MakeRelevant = (1 << 9) - 1,
        None = 0,
        Externals = 1 << 0,
        ContainsAbsoluteAccesses = 1 << 1,
        Body = 1 << 2,
        /// <summary>
        /// Equals 16 | 8 = 24, so it includes Interface.
        /// </summary>
        InterfaceWithIdents = (1 << 4) | Interface,
        Interface = 1 << 3,
        NameChanged = 1 << 5,
        NumberChanged = 1 << 6,
        SymbolInfoChanged = 1 << 7,
        DeepCheck = 1 << 8,

        NotSupported = 1 << 12,
        NotResponsible = 1 << 14,

        /// <summary>
        /// -32768 sets bit 15 and every higher bit.
        /// </summary>
        SkipByMake = -(1 << 15)
    }
}
