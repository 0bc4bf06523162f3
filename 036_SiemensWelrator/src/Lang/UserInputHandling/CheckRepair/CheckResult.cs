/*
 * Flags, so one result can hold ErrorFound and ErrorRepaired together, as value 3.
 */
using System;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    [Flags]
    public enum CheckResult
    {
        None = 0,
        ErrorFound = 1,
        ErrorRepaired = 2,
    }
}
