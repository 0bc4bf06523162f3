using System.Collections.Generic;
using StandardValuesCollection = System.ComponentModel.TypeConverter.StandardValuesCollection;

using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector{
    
    
    /// <summary>
    /// This class is used to divide the representation of the different kind of EventTypes into subsets. For each subset
    /// a dictionary entry is created. The dictionary entries are used take care that only valid <see cref="EventType"/> values
    /// can be selected for each Signal.
    /// </summary>
    static class EventTypeSubsets
    {
        /// <summary>
        /// This dictionary contains the <see cref="EventTypeSubsetFor"/>as Key and as Value a collection of
        /// <see cref="EventType"/> which are valid for the data type of the current
        /// </summary>
        private static readonly Dictionary<EventTypeSubsetFor, StandardValuesCollection> s_EventTypeSubsets;

        /// <summary>
        /// Define the <see cref="Dictionary"/> as property to make it accessible from other classes.
        /// </summary>
        public static Dictionary<EventTypeSubsetFor, StandardValuesCollection> Dictionary
        {
            get { return s_EventTypeSubsets; }
        }

        /// <summary>
        /// Static constructor that creates the dictionary.
        /// </summary>
        static EventTypeSubsets()
        {
            s_EventTypeSubsets = new Dictionary<EventTypeSubsetFor, StandardValuesCollection>();

            // Types without a subset offer a single entry, default(EventType).
            s_EventTypeSubsets.Add(EventTypeSubsetFor.None, new StandardValuesCollection(new EventType[1]));

            // Bool signals allow only state and edge triggers.
            s_EventTypeSubsets.Add(EventTypeSubsetFor.Bool, new StandardValuesCollection(new EventType[] {  EventType.TagEqTrue, EventType.TagEqFalse, EventType.RisingEdge, EventType.FallingEdge }));

            // Bit strings (Byte to LWord) allow pattern and value equality, but no range or slope
            // triggers.
            s_EventTypeSubsets.Add(EventTypeSubsetFor.BitPattern, new StandardValuesCollection(new EventType[] { EventType.Pattern, EventType.NeqPattern, EventType.Value, EventType.NeqValue }));

            // Integers combine the slope and range triggers with the value and pattern triggers of
            // bit strings.
            s_EventTypeSubsets.Add(EventTypeSubsetFor.Integer, new StandardValuesCollection(new EventType[] { EventType.RisingSignal, EventType.FallingSignal, EventType.InRange, EventType.OutRange, EventType.Value, EventType.NeqValue, EventType.Pattern, EventType.NeqPattern }));

            // Floats get slope and range triggers only, with no value or pattern equality.
            s_EventTypeSubsets.Add(EventTypeSubsetFor.Float, new StandardValuesCollection(new EventType[] { EventType.RisingSignal, EventType.FallingSignal, EventType.InRange, EventType.OutRange }));

            // Date and time types add ValueChange, which no other subset offers.
            s_EventTypeSubsets.Add(EventTypeSubsetFor.DateTime, new StandardValuesCollection(new EventType[] { EventType.InRange, EventType.OutRange, EventType.Value, EventType.NeqValue, EventType.ValueChange }));
        }


        /// <summary>
        /// This method returns an <see cref="EventTypeSubsetFor"/> value corresponding to the passed <see cref="OperandType"/>.
        /// </summary>
        /// <param name="dataType">
        /// The <see cref="OperandType"/> to map.
        /// </param>
        /// <returns>
        /// The mapped <see cref="EventTypeSubsetFor"/>.
        /// </returns>
        public static EventTypeSubsetFor GetSubset(OperandType dataType)
        {
            // Each value returned here needs a key in s_EventTypeSubsets. A new subset needs both
            // a case here and an entry in the static constructor.
            switch (dataType)
            {
                case OperandType.Bool:
                case OperandType.BBool:
                    return EventTypeSubsetFor.Bool;

                case OperandType.Byte:
                case OperandType.Word:
                case OperandType.Dword:
                case OperandType.LWord:
                    return EventTypeSubsetFor.BitPattern;

                case OperandType.Int:
                case OperandType.DInt:
                case OperandType.ULInt:
                case OperandType.LInt:
                case OperandType.USInt:
                case OperandType.UInt:
                case OperandType.UDInt:
                case OperandType.SInt:
                    return EventTypeSubsetFor.Integer;

                case OperandType.Real:
                case OperandType.LReal:
                    return EventTypeSubsetFor.Float;

                case OperandType.Date:
                case OperandType.TimeOfDay:
                case OperandType.Time:
                case OperandType.LTime:
                case OperandType.LTimeOfDay:
                case OperandType.LDT:
                    return EventTypeSubsetFor.DateTime;

                // Any operand type not listed, for example strings or structures, falls back to
                // None.
                default:
                    return EventTypeSubsetFor.None;
            }
        }
    }
}
