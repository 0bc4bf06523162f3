using System;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// Flags enum: Failsafe | Standard = 3 marks a mixed access; Invalid = 0 means no access kind.
    /// </summary>
    [Flags]
    public enum AccessType
    {
        Invalid = 0,
        Failsafe = 1,
        Standard = 2,
    }
}
