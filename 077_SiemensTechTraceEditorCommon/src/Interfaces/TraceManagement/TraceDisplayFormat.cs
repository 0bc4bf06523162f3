/*
 * Display formats for signal values, with aliases so that several spellings map to one format.
 */
namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The format a signal value is shown in.</summary>
    public enum TraceDisplayFormat
    {
        Default,
        Auto,
        DecimalSigned,
        DecimalUnsigned,
        Hex,
        Oct,
        Bin,
        DecimalFloat,
        Bool,
        Character,
        String,
        Time,
        LTime,
        TimeOfDay,
        LTimeOfDay,
        Date,
        LDateAndTime,
        Milliseconds,
        Integer,
        /// <summary>
        /// Aliases share values: Decimal and Dec are DecimalSigned, and Float is DecimalFloat.
        /// </summary>
        Decimal = DecimalSigned,
        UnsignedDecimal = DecimalUnsigned,
        Hexadecimal = Hex,
        Octal = Oct,
        Binary = Bin,
        Float = DecimalFloat,
        Boolean = Bool,
        Dec = DecimalSigned,
        /// <summary>
        /// All three date-and-time names are the one value LDateAndTime and cannot be told apart.
        /// </summary>
        DateAndTime = LDateAndTime,
        DateAndTimeLong = LDateAndTime,
        DateAndTimeLongNano = LDateAndTime,
        TimeOfDayLongNano = LTimeOfDay
    }
}
