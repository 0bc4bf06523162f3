internal partial class Module1
{
    // FirstMappedOperator and LastMappedOperator (0 and 456) stand in Module1.cs.
    private const int SharedSourceOperator = 68;
    private const int SharedTargetOperator = 67;

    /// <summary>
    /// Converts by numeric value: 68 maps to 67, any other value from FirstMappedOperator to
    /// LastMappedOperator keeps its number, and any value outside that range throws
    /// MC7plusException.
    /// </summary>
    internal static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator ConvertToPlusOperator(UmPlusOperator plusoperator)
    {
        int value = (int)plusoperator;

        // Tested before the range check, so 68 maps to 67 even when it also falls inside that
        // range.
        if (value == SharedSourceOperator)
        {
            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)SharedTargetOperator;
        }

        if (value >= FirstMappedOperator && value <= LastMappedOperator)
        {
            return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)value;
        }

        throw new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException("Enum value not handled");
    }
}
