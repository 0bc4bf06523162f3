namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Kinds of failed constraint checks.
    /// </summary>
    internal enum ConstraintFailure
    {
        /// <summary>
        /// Success is the first member, so it is the default value of the enum.
        /// </summary>
        Success,
        MinMax,
        RegularExpression,
        Length,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        HasWrongLength = 4,
        HasWrongRegEx = 5,
        InvalidCharacter = 6,
        InvalidChars = 7,
        MaximumLengthExceeded = 8,
        NoFailure = 9,
        None = 10,
        RegexMismatch = 11,
        TooLarge = 12,
    }
}
