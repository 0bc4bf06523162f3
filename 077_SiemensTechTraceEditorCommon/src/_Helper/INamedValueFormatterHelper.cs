using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Interface for a helper for the Named Value Formatter
    /// </summary>
    interface INamedValueFormatterHelper
    {
        /// <summary>
        /// Gets the string value of the given NamedValue (as a union) without any adaptions regarding the TraceDisplay format
        /// Reading of integer values
        /// </summary>
        /// <param name="unionValue">NamedValue as a union</param>
        /// <param name="dataTypeCode">Datatype of the NamedValue</param>
        /// <returns>String value with the format adapted</returns>
        string GetStringValue(ValueUnion unionValue, TraceConfigurationSignalTypeCode dataTypeCode);

        /// <summary>
        /// Checks if double values can be displayed with the data type and the displayFormat.
        /// </summary>
        /// <param name="displayFormat">Display format for the named value</param>
        /// <param name="typeCode">Datatype of the named value</param>
        ///  <param name="changedDisplayFormat">changed Display format</param>
        ///  <param name="changedTypeCode">changed data type code</param>
        void AllowDoubleValues(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode typeCode, out TraceDisplayFormat changedDisplayFormat, out TraceConfigurationSignalTypeCode changedTypeCode);

        /// <summary>
        /// Reads the value from the textstring.
        /// </summary>
        /// <param name="inputText">Display format for the named value</param>
        /// <param name="namedValues">all NamedValues with name of defined trace</param>
        /// <param name="traceDisplayFormat">Datatype of the named value</param>
        /// <param name="dataTypeCode">data type code</param>
        /// <param name="namedValue">the namedValue formatted corrected</param>
        /// <returns>true if the text has been in a valid format</returns>
        bool TryGetNamedValueFromText(string inputText, IDictionary<string, ValueUnion> namedValues, TraceDisplayFormat traceDisplayFormat, TraceConfigurationSignalTypeCode dataTypeCode, out string namedValue);

        /// <summary>
        /// Formats all NamedValues all NamedValues and returns them as a list with the default format.
        /// </summary>
        /// <param name="namedValues">Display format for the named value</param>
        /// <param name="typeCode">Datatype of the named value</param>
        /// <returns>string list all formatted NamedValues</returns>
        IList<string> FormatNamedValues(IDictionary<string, ValueUnion> namedValues, TraceConfigurationSignalTypeCode typeCode);

        /// <summary>
        /// Extracts the value from the given formatted text.
        /// </summary>
        /// <param name="nvtFormattedText">Formatted Name Value Text. Including a preceding namedValueName</param>
        /// <returns>Value object</returns>
        object ExtractValueFromText(string nvtFormattedText);

    }
}
