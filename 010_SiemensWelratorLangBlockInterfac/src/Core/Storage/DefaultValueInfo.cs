using System;
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Represents the result of a <see cref="DefaultValueFactory"/> for a variable.
    /// Contains information about strings and validity. 
    /// </summary>
    internal struct DefaultValueInfo
    {
        /// <summary>
        /// Gets the value if the variable is a numeric data type (e.g. Byte, or Char).
        /// </summary>
        [Obsolete("Use SymbolicValue instead to be correct (for txts NumericValue would be a string without quotes and SymbolicValue would be with quotes).")]
        public string NumericValue { get; }

        /// <summary>
        /// Gets the converted, symbolic value of the variable like a constant or number.
        /// For char and string data type, these values are extended with double quotes.
        /// </summary>
        public string SymbolicValue { get; }

        /// <summary>
        /// Determines if the defined value for a variable is defined by a named value type.
        /// </summary>
        public bool IsNamedValue { get; }

        /// <summary>
        /// Determines if the defined value is a valid numeric value.
        /// </summary>
        public bool IsValidNumericValue { get; }

        /// <summary>
        /// Initialize a new instance of the <see cref="DefaultValueInfo"/> struct.
        /// </summary>
        /// <param name="numericValue">The value if the variable is a numeric data type (e.g. Byte, or Char).</param>
        /// <param name="symbolicValue">The value of the variable (even for non numeric data types).</param>
        /// <param name="isNamedValue">Determines if the defined value for a variable is defined by a named value type.</param>
        /// <param name="isValidNumericValue">Determines if the defined value is a valid numeric value.</param>
        public DefaultValueInfo(string numericValue, string symbolicValue, bool isNamedValue, bool isValidNumericValue)
        {
            // The obsolete property is still assigned so existing readers keep getting a value;
            // for text types it holds the value without quotes while SymbolicValue holds it with
            // quotes.
            this.NumericValue = numericValue;
            this.SymbolicValue = symbolicValue;
            this.IsNamedValue = isNamedValue;
            // A struct cannot take a null, so an instance of this type always carries both flags,
            // and the default instance has null strings and both flags false.
            this.IsValidNumericValue = isValidNumericValue;
        }
    }
}
