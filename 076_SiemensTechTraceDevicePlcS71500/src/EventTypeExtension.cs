/*
 * Two lookups for trace trigger setup: one gives the kind of parameter an event type needs, and
 * the other gives the event types offered for an operand's type class.
 */
namespace Siemens.TechTrace.Device.Plc.S71500
{
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System.Collections.Generic;

    internal static class EventTypeExtension
    {
        /// <summary>
        /// Paired events share a kind: rising and falling signal, value and not-value, and the two
        /// value-comparison events take a value; in-range and out-of-range take a range; the
        /// pattern pair takes a pattern; value change takes a read-only value. TagEqTrue and any
        /// event not listed, such as TagEqFalse, RisingEdge or FallingEdge, need no parameter. For
        /// example, of the five events offered for a Bool operand, only ValueChange gets a
        /// parameter.
        /// </summary>
        internal static EventTypeParameter GetEventTypeParameter(this EventType eventType)
        {
            switch (eventType)
            {
                case EventType.RisingSignal:
                    return EventTypeParameter.Value;
                case EventType.FallingSignal:
                    return EventTypeParameter.Value;
                case EventType.InRange:
                    return EventTypeParameter.Range;
                case EventType.OutRange:
                    return EventTypeParameter.Range;
                case EventType.Value:
                    return EventTypeParameter.Value;
                case EventType.NeqValue:
                    return EventTypeParameter.Value;
                case EventType.Pattern:
                    return EventTypeParameter.Pattern;
                case EventType.NeqPattern:
                    return EventTypeParameter.Pattern;
                case EventType.ValueChange:
                    return EventTypeParameter.ValueReadOnly;
                case EventType.TagEqTrue:
                default:
                    return EventTypeParameter.None;
            }
        }

        /// <summary>
        /// Each call returns a new array, so a caller can modify its result without affecting other
        /// callers.
        /// </summary>
        internal static ICollection<EventType> GetEventTypes(this TypeClass operandType)
        {
            switch (operandType)
            {
                case TypeClass.Bool_S7:
                case TypeClass.Bool_S5:
                    {
                        // Bool operands get the tag-true and tag-false tests, edge events and
                        // value change, and none of them except value change needs a parameter.
                        return new EventType[] { EventType.TagEqTrue, EventType.TagEqFalse, EventType.RisingEdge, EventType.FallingEdge, EventType.ValueChange };
                    }

                case TypeClass.Int_S5TimeConstant:
                case TypeClass.Int_80BitPattern:
                case TypeClass.Int_DT:
                case TypeClass.Int_EQ:
                    {
                        // These type classes offer pattern and value comparisons but no range or
                        // signal-edge events.
                        return new EventType[] { EventType.Pattern, EventType.NeqPattern, EventType.Value, EventType.NeqValue, EventType.ValueChange };
                    }

                case TypeClass.Int_32BitPattern:
                case TypeClass.Int_64BitPattern:
                case TypeClass.Int_Array:
                case TypeClass.Int_Timer:
                case TypeClass.Int_DTL:
                case TypeClass.Int_String:
                case TypeClass.Int_Char:
                case TypeClass.Int_WChar:
                    {
                        // The widest set, with nine events: signal edges, range, value and pattern
                        // comparisons plus value change.
                        return new EventType[]
                        {
                            EventType.RisingSignal, EventType.FallingSignal, EventType.InRange, EventType.OutRange,
                            EventType.Value, EventType.NeqValue, EventType.Pattern, EventType.NeqPattern, EventType.ValueChange
                        };
                    }

                case TypeClass.Int_16BitPattern:
                case TypeClass.Int_UD:
                    {
                        // These type classes get signal edges and range tests only, with no value
                        // or pattern comparison.
                        return new EventType[]
                        {
                            EventType.RisingSignal, EventType.FallingSignal, EventType.InRange, EventType.OutRange, EventType.ValueChange
                        };
                    }

                case TypeClass.Int_8BitPattern:
                case TypeClass.Int_DB_S5:
                case TypeClass.Int_DI_S5:
                case TypeClass.Int_Byte:
                case TypeClass.Int_Word:
                case TypeClass.Int_DWord:
                    {
                        // Byte-like and word-like classes get range and value comparisons but
                        // neither pattern nor signal-edge events.
                        return new EventType[]
                        {
                            EventType.InRange, EventType.OutRange, EventType.Value, EventType.NeqValue, EventType.ValueChange
                        };
                    }

                default: break;
            }

            // Type classes not listed do not get an empty collection but a one-element array
            // holding default(EventType).
            return new EventType[1];
        }
    }
}
