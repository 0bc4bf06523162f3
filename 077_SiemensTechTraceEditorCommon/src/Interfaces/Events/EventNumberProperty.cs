/*
 * Carries one numeric detail of an event: the raw value as a ValueUnion, the TypeCode that tells
 * how to read that union, a unit text, and whether it is a default value.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A property whose value is a number of a type, with its unit.</summary>
    public class EventNumberProperty : EventPropertyBase
    {
        /// <summary>
        /// isDefaultValue is optional, so callers that leave it out get a property not marked as a
        /// default value.
        /// </summary>
        public EventNumberProperty(string name, Siemens.TechTrace.Editor.Interfaces.Sampling.ValueUnion value, System.TypeCode typeCode, string unit, bool isDefaultValue = false) : base(name)
        {
            Value = value;
            TypeCode = typeCode;
            Unit = unit;
            IsDefaultValue = isDefaultValue;
        }

        public Siemens.TechTrace.Editor.Interfaces.Sampling.ValueUnion Value { get; }
        public System.TypeCode TypeCode { get; }
        public string Unit { get; }
        public bool IsDefaultValue { get; }
    }
}
