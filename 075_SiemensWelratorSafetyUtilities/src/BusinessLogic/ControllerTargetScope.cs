/*
 * Flags selecting project or library targets; All (3) sets both bits.
 */
namespace Siemens.Welrator.Safety.Utilities.BusinessLogic
{
    using System;

    [Flags]
    public enum ControllerTargetScope
    {
        Project = 1,
        Library = 2,
        All = 3,
    }
}
