/*
 * Flags enum in which CheckAndRepair equals Check | Repair, value 3.
 */
using System;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    [Flags]
    public enum Mode
    {
        None = 0,
        Check = 1, Repair = 2, CheckAndRepair = Check | Repair,
    }
}
