/*
 * Parameter kinds: none, a read-only or editable value, a range, or a pattern.
 */
namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal enum EventTypeParameter
    {
        None,
        ValueReadOnly,
        Value,
        Range,
        Pattern
    }
}
