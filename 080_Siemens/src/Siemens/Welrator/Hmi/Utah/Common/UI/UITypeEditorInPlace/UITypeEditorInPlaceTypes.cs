/*
 * Declares date and time format kinds and value patterns.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public enum DateTimeFormatType
    {
        None = 0,
        Numeric = 1,
        DateTime = 2,
        Custom = 3,
        General
    }

    /// <summary>
    /// Members are listed out of numeric order; Binary is zero, so an unset FormattedPattern is
    /// Binary.
    /// </summary>
    public enum FormattedPattern
    {
        String = 2,
        Decimal = 1,
        Hexadecimal = 3,
        Binary = 0,
        Date = 4,
        Time = 5,
        DateTime = 6,
    }
}
