using System;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    /// <summary>
    /// Flags enum without a zero member: Input | Output = 3 means both directions, and 0 matches no
    /// named value.
    /// </summary>
    [Flags]
    public enum PeripheryType
    {
        Input = 1,
        Output = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        In = 4,
    }
}
