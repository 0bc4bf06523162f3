/*
 * Bit flags for six positions; each member holds one bit, so positions combine with bitwise OR.
 */
using System;

namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
    [Flags]
    internal enum VarPosition
    {
        None = 0x0,

        P1 = 0x1,
        P2 = 0x2,
        P3 = 0x4,
        P4 = 0x8,
        P5 = 0x10,
        P6 = 0x20,
    }
}
