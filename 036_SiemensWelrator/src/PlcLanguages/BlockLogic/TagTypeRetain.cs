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
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Internal = 8,
        S5Counter = 16,
        S5Timer = 32,
    }
}
