/*
 * Holds name strings for mode, trigger, pre-trigger, trigger tag and event entries, and for event
 * attributes. Case differs across them: Value, Unit, Address and every EventAttribute name are
 * lowercase or camelCase, while the rest are capitalized. Any comparison that honors case needs
 * these exact spellings.
 */
namespace Siemens.TechTrace.Device.Plc.Constants
{
    internal static class Tag
    {
        internal const string Mode = "Mode";
        internal const string Trigger = "Trigger";
        internal const string PreTrigger = "PreTrigger";
        internal const string Value = "value";
        internal const string Unit = "unit";
        internal const string TriggerTag = "TriggerTag";
        internal const string Name = "Name";
        internal const string AddressInformation = "AddressInformation";
        internal const string Address = "address";
        internal const string Event = "Event";
        internal const string EventV2 = "EventV2";

        /// <summary>
        /// Event attribute names: a type, two match values, two match texts and three pattern
        /// fields.
        /// </summary>
        internal static class EventAttribute
        {
            internal const string Type = "type";
            internal const string MatchValue1 = "matchValue1";
            internal const string MatchValue2 = "matchValue2";
            internal const string MatchText1 = "matchText1";
            internal const string MatchText2 = "matchText2";
            internal const string MatchPattern = "matchPattern";
            internal const string MatchPatternMask = "matchPatternMask";
            internal const string MatchPatternBytes = "matchPatternBytes";
        }
    }
}
