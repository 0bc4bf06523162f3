/*
 * Event types for conditions, with the same members in the same order as EventTypeV1 plus
 * ValueChange as the last value.
 */
namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal enum EventType
    {
        Empty,
        TagEqTrue,
        TagEqFalse,
        RisingEdge,
        FallingEdge,
        RisingSignal,
        FallingSignal,
        InRange,
        OutRange,
        Value,
        NeqValue,
        Pattern,
        NeqPattern,
        ValueChange
    }
}
