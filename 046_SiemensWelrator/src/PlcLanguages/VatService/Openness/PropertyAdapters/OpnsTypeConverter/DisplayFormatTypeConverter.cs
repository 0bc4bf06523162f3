using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter
{
    /// <summary>
    /// This class converts the IECPL display format of variables to the openness interface.
    /// </summary>
    internal sealed class DisplayFormatTypeConverter : IOpnsVATTypeConverter
    {
        /// <summary>
        /// This Dictionary store all the supported IECPL display formats and the openness equivalent.
        /// </summary>
        private static IDictionary<string, string> s_Displayformat = new Dictionary<string, string>()
        {
            {"Undef", "Undef"},
            {"Any","Any_pointer"},
            {"Bcd", "BCD"},
            {"Bin","Bin"},
            {"Bool","Bool"},
            {"Char","Character"},
            {"Char_sequence","Character_sequence"},
            {"Date","Date"},
            {"Date_time","DATE_AND_TIME"},
            {"Dec_sequence","DEC_sequence"},
            {"Dec_signed","DEC_signed"},
            {"Dec_unsigned","DEC_unsigned"},
            {"Hex","Hex"},
            {"Number","Block_number"},
            {"Oct","Octal"},
            {"Pointer","Pointer"},
            {"Real", "Float"},
            {"S5count","Counter"},
            {"S5time","SIMATIC_Time"},
            {"String","String"},
            {"Time","Time"},  
            {"Tod","TIME_OF_DAY"},   
            {"WChar","Unicode_character"},
            {"WChar_sequence","Unicode_character_sequence"},   
            {"WString","Unicode_string"},
            {"Symbolic","Symbolic"},               
        };

        /// <summary>
        /// This property shows the openness equivalent of the IECPL display format. 
        /// \returns Dictionary that contains the IECPL and Openness declaration equivalent.
        /// </summary>
        public static IDictionary<string, string> Displayformat
        {
            // This returns the shared static map itself, not a copy, so any change made through it
            // affects every converter.
            get
            {
                return s_Displayformat;
            }
        }

        /// <summary>
        /// This method converts the IECPL display format of a watch table entry to the openness name.
        /// </summary>
        /// <param name="value">the IECPL value to convert</param>
        /// <returns>the converted display format as openness name</returns>
        public string ConvertToOpennessName(string value)
        {
            // An IECPL format that is not in the map is passed through unchanged. The export
            // direction never throws.
            string stringToOpnsValue = "";
            if (Displayformat.ContainsKey(value))
            {
                stringToOpnsValue = Displayformat[value];
            }
            else
            {
                stringToOpnsValue = value;
            }
            return stringToOpnsValue;
        }

        /// <summary>
        /// This method converts the openness name of a watch table display format to the IECPL display format.
        /// </summary>
        /// <param name="value">the value to convert</param>
        /// <returns>the converted value as string</returns>
        public string ConvertFromOpennessName(string value)
        {
            // This is a reverse lookup by value. It is linear and matches exact case only, so
            // "float" finds no key. On no match the default pair has a null Key, and the method
            // throws.
            string result = s_Displayformat.FirstOrDefault(x => x.Value == value).Key;

            // An unknown Openness name is reported to the user as a wrong display format instead
            // of being stored.
            if (string.IsNullOrEmpty(result))
                throw new UserException(
                    "FeedbackOpenness",
                    "Opns_Wrong_DisplayFormat",
                    (MultilingualText)value);

            return result;
        }
    }
}
