using Siemens.Automation.IsSet;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    // ParserOperandClass
    [System.Flags]
    public enum ParserOperandClass
    {
        /// <summary>
        /// Flags can be combined to allow several operand classes at one place.
        /// </summary>
        NONE = 0,
        EMPTY = 1,
        BIT = 2,
        DIG = 4,
        COND = 8,
        TIM = 16,
        COUNT = 32,
        CBLOCK = 64,
        DBLOCK = 128,
        Reserved = 256,
        /// <summary>
        /// Covers any address register value.
        /// </summary>
        AR = 512, // AR-D or AR-P or any other AR-Value
        CONST_BYTE = 1024,
        CONST_INT = 2048,
        CONST_DINT = 4096,
        CONST_HEXA_W = 8192,
        CONST_HEXA_D = 16384,
        CONST_AR = 32768,
        CONST_BIT = 65536,
        CONST_ADD = 131072,
        /// <summary>
        /// Only the constants 0 and 1 are allowed.
        /// </summary>
        CONST_01 = 262144, // 1 or 0
        CONST_LOAD = 524288,
        SBLOCK = 1048576,
        REDUCED = 2097152,
        EXPANDED = 4194304,
        KL_AUF = 8388608,
        KL_ZU = 16777216,
        // Members the PLC languages name that this copy lacked (values follow the last one; Null, which the parser compares
        // masked classes with, is NONE).
        ACCU = 16777217,
        AwlInvalidOperandset = 16777218,
        Null = NONE,
    }
}
