/*
 * Turns a grid description string into ChannelsGridDetails. The string is made of
 * semicolon-separated key-dash-value pairs. Column header texts are not in the string itself: they
 * are read from a string-array attribute on the configuration object whose name the string gives.
 * Keys the parser does not know are skipped, and settings that are missing keep the defaults of
 * ChannelsGridDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Parser
{
    /// <summary>
    /// This class is used to parse and get the channels information like Grid information and params.
    /// Grid information is sent through InitData.
    /// </summary>
    internal static class ChannelsInformationParser
    {
        /// <summary>
        /// Example: "'HasGrouping-false;Rows-4;ColumnSeparator-2,5'" loses its outer quotes and
        /// sets HasGrouping false, Rows 4 and ColumnSeparator [2, 5]. Empty segments such as ";;"
        /// are dropped.
        /// </summary>
        internal static ChannelsGridDetails ParseGridDetails(IConfigBase config, string gridInformation)
        {
            gridInformation = gridInformation.Trim('\'');
            ChannelsGridDetails gridDetails = new ChannelsGridDetails();
            foreach (string info in gridInformation.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var arrays = info.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                // A pair must split into exactly two non-empty parts, so a value that contains a
                // dash, or a key with no value, throws ConfigException.
                if(arrays.Length != 2)
                {
                    throw new ConfigException("Invalid Channels grid Information which is sent via InitData");
                }

                switch (arrays[0])
                {
                    case "HasGrouping":
                        // Convert.ToBoolean accepts only "True" or "False" in any letter case;
                        // other text throws FormatException.
                        gridDetails.HasGrouping = Convert.ToBoolean(arrays[1]);
                        break;
                    case "Rows":
                        // Convert.ToByte limits the value to 0..255; a larger number throws
                        // OverflowException and non-numeric text throws FormatException.
                        gridDetails.Rows = Convert.ToByte(arrays[1]);
                        break;
                    case "ChildRows":
                        gridDetails.ChildRows = Convert.ToByte(arrays[1]);
                        break;
                    case "Columns":
                        gridDetails.Columns = Convert.ToByte(arrays[1]);
                        break;
                    case "ColumnSeparator":
                        // Separators are a comma list of byte values, for example "2,5"; empty
                        // items such as "2,,5" are skipped.
                        var separators = arrays[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        gridDetails.ColumnSeparator = separators.Select((string separator) => Convert.ToByte(separator)).ToList();
                        break;
                    case "ColumnsHeaderAttribute":
                        // The value here is the name of an attribute, not header text; the headers
                        // are read from that attribute.
                        var headers = GetColumnHeaders(config, arrays[1]);
                        gridDetails.MultiColumnHeaders = headers.Select((string header) => (MultiLanguageString)(Convert.ToString(header))).ToList();
                        break;
                }
            }
            return gridDetails;
        }

        /// <summary>
        /// Returns the elements of the named string-array attribute in index order. An empty name,
        /// an access code that is not okay, or a missing or empty array gives an empty list.
        /// </summary>
        private static IList<string> GetColumnHeaders(IConfigBase configObject, string parameter)
        {
            IList<string> attributes = new List<string>();
            if (!string.IsNullOrEmpty(parameter))
            {
                AttributeAccessCode code = new AttributeAccessCode();
                var arrayAttribute = configObject.AttributeAccess.GetArrayAttribute<string>(parameter, code, null);
                if (code.IsOkay && arrayAttribute != null && arrayAttribute.Length > 0)
                {
                    for (int i = 0; i < arrayAttribute.Length; i++)
                    {
                        string value = null;
                        // The element is added even if TryGetValue fails, so the list keeps one
                        // entry for every index, possibly null.
                        arrayAttribute.TryGetValue(i, out value);
                        attributes.Add(value);
                    }
                }
            }
            return attributes;
        }

    }
}
