/*
 * Matches EventType member for member up to NeqPattern, so the values 0 to 12 agree; it has no
 * ValueChange.
 */
namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal enum EventTypeV1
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
        NeqPattern
    }
}
