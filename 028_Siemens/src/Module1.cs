/*
 * Converts a PlusOperator to the UmPlusOperator with the same number, throwing outside 0 to 456
 * and folding 68 into 67.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

internal partial class Module1
{
    private const int FirstMappedOperator = 0;
    private const int LastMappedOperator = 456;
    private const int FoldedOperator = 68;
    private const int FoldedOperatorTarget = 67;

    internal static UmPlusOperator ToUmPlusOperator(PlusOperator plusOperator)
    {
        int value = (int)plusOperator;
        // Both bounds are inclusive, so 0 and 456 pass, while -1 or 457 throws.
        if (value < FirstMappedOperator || value > LastMappedOperator)
        {
            throw new MC7plusException("Enum value not handled");
        }

        // Only 68 is remapped; any other in-range value keeps its number, so 12 returns 12.
        if (value == FoldedOperator)
        {
            return (UmPlusOperator)FoldedOperatorTarget;
        }

        return (UmPlusOperator)value;
    }
}
