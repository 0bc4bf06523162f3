using System;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions
{
    /// <summary>
    /// One bit per register, so sets combine with OR; ACCU1 | RLO is 0x2001. Every value must fit
    /// the ushort base.
    /// </summary>
    [Flags]
    internal enum Mc7RegisterSet : ushort
    {
        Empty   = 0,
        ACCU1   = 0x0001,
        ACCU2   = 0x0002,
        ACCU3   = 0x0004,
        ACCU4   = 0x0008,
        BR      = 0x0010,
        A1      = 0x0020,
        A0      = 0x0040,
        OV      = 0x0080,
        OS      = 0x0100,
        AR1     = 0x0200,
        AR2     = 0x0400,
        DB      = 0x0800,
        DI      = 0x1000,
        RLO     = 0x2000,
        // Members the PLC languages name that this copy lacked: the binary result under its German
        // name (BIE for BR, as the STL tables name it), the DB registers, no register and the overflow
        // bit are the registers above, as are the condition codes CC0 and CC1 (A0 and A1, which the STW load reads with
        // BR, OV and OS); the first check and status bits, which the analyzers OR into register masks, have free bits.
        BIE = BR,
        CC0 = A0,
        CC1 = A1,
        DB_NUM = DB,
        DI_NUM = DI,
        NFL = 0x4000,
        NONE = Empty,
        OVERFLOW = OV,
        STATUS = 0x8000,
    }
}
