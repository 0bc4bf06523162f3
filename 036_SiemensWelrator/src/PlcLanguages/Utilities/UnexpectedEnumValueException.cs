using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Thrown where a switch over an enum meets a value it has no case for (e.g. a member added to the enum later).
    /// </summary>
    [Serializable]
    public class UnexpectedEnumValueException<TEnum> : Exception
    {
        public UnexpectedEnumValueException(TEnum value)
            : base("Unexpected value '" + value + "' of enum " + typeof(TEnum).FullName + ".")
        {
            Value = value;
        }

        /// <summary>The value no case was written for.</summary>
        public TEnum Value { get; }
    }
}
