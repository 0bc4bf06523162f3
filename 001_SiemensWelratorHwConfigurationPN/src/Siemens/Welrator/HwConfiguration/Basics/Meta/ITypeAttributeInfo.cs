namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>An attribute of an object type (a value every object of the type shares).</summary>
    public interface ITypeAttributeInfo
    {
        string Name { get; }

        bool GetValueAsInt32(out int value);

        bool GetValueAsInt64(out long value);

        bool GetValueAsString(out string value);

        /// <summary>The value as a flag; false where it is none.</summary>
        bool GetValueAsBool(out bool value);

        /// <summary>The value as text (null where the attribute has none).</summary>
        string Value { get; }

        /// <summary>The kind of the value (Empty where the attribute has none).</summary>
        System.TypeCode Type { get; }

        /// <summary>Whether the value depends on the culture (a text in several languages).</summary>
        bool IsCultureDependent { get; }
    }
}
