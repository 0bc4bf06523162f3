using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [Flags]
    public enum TagTypeRetain
    {
        None = 0,
        RetainMarker = 1 << 0,
        RetainTimer = 1 << 1,
        RetainCounter = 1 << 2,
        /// <summary>
        /// All combines the three retain bits, which gives 0x07 (7).
        /// </summary>
        All = RetainMarker | RetainTimer | RetainCounter,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ProgramRetain = 8,
        CycleRetain = 9,
        RestartRetain = 10,
    }
}
