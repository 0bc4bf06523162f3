using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter
{
    /// <summary>
    /// This class handle the conversion between the OPeness and the keys of the trigger TYPE map
    /// </summary>
    internal sealed class TriggerTypeConverter : IOpnsVATTypeConverter
    {
        /// <summary>
        /// Stay for the OPenness format of the trigger TYPE
        /// </summary>
        private static IDictionary<string, string> s_TriggerType = new Dictionary<string, string>()
        {
            {"Smart", "Permanent"},
            {"BeginCyclic","PermanentAtStart"},
            {"EndCyclic","PermanentAtEnd"},
            {"StopCyclic","PermanentAtStop"},  
            {"BeginOnce","OnceOnlyAtStart"},
            {"EndOnce","OnceOnlyAtEnd"},
            {"StopOnce","OnceOnlyAtStop"},              
            };

        /// <summary>
        /// Stay for the OPenness format of the trigger TYPE
        /// </summary>
        public static IDictionary<string, string> TriggerType
        {
            // This returns the shared static map itself, so any change made through it affects
            // every caller.
            get
            {
                return s_TriggerType;
            }
        }

        /// <summary>
        /// This method converts an IECPL trigger type to a openness value
        /// </summary>
        /// <param name="value">The value to convert and return</param>
        /// <returns>the converted value as openness string</returns>
        public string ConvertToOpennessName(string value)
        {
            // A trigger type that is not in the map is returned unchanged, so export never fails
            // on an unmapped value.
            string stringToOpnsValue = "";
            if (TriggerType.ContainsKey(value))
            {
                stringToOpnsValue = TriggerType[value];
            }
            else
            {
                stringToOpnsValue = value;
            }
            return stringToOpnsValue;
        }


        /// <summary>
        /// This method converts an openness trigger format to a IECPL value
        /// </summary>
        /// <param name="value">The openness value</param>
        /// <returns>The IECPL string of the value</returns>
        public string ConvertFromOpennessName(string value)
        {
            // This is a reverse lookup with exact case. A value that no entry maps to leaves
            // result null and leads to the UserException.
            string result = s_TriggerType.FirstOrDefault(x => x.Value == value).Key;

            if (string.IsNullOrEmpty(result))
                throw new UserException(
                    "FeedbackOpenness",
                    "Opns_Wrong_TriggerType",
                    (MultilingualText)value);

            return result;
        }
    }
}
