using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    [Flags]
    internal enum FSignaturePathType
    {
        // The difference between flags=bit position -> the types are saved in a bitfield
        // flags=2^n: 1, 2, 4, 8, ...
        //  000001 Plain
        //  000010 Coded
        //  000100 Compile

        Plain = 1,
        /// <summary>
        /// Bit flags that combine, e.g. Plain | Coded = 1 + 2 = 3, and all three give 7.
        /// </summary>
        Coded = 1 << 1,
        Compile = 1 << 2
    }
}
