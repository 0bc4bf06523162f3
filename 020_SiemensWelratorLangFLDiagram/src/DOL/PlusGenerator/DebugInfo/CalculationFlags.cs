/*
 * CalculationFlags are combinable bits, so Or | Negated is 5. CompareCalculationFlags has no
 * [Flags] attribute, so ToString prints a combination such as 3 as a number.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    [Flags]
    internal enum CalculationFlags : int
    {
        None = 0,
        Negated = 1,
        And = 2,
        Or = 4,
        Xor = 8
    }

    internal enum CompareCalculationFlags : int
    {
        None = 0,
        RelationNegated = 1,
        OutNegated = 2
    }
}
