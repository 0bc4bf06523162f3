using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [Flags]
    public enum TagType
    {
        None = 0,
        Input = 1 << 0,
        Output = 1 << 1,
        Marker = 1 << 2,
        Timer = 1 << 3,
        Counter = 1 << 4,
        Constant = 1 << 5,
        /// <summary>
        /// All sets bits 0 to 5, which gives 0x3F (63).
        /// </summary>
        All = Input | Output | Marker | Timer | Counter | Constant,
        // Members the PLC languages name that this copy lacked (the next free bits).
        LoadMemory = 64,
        WorkLocalMemory = 128,
    }
}
