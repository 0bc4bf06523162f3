using System;
using System.Collections.Generic;
using System.Xml;

using Siemens.Welrator.Lang.Model.Structures;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Extends the <see cref="ITimestampData"/> by IFR specific methods for loading and
    /// storing the time stamp data from/to IFR.
    /// </summary>
    public static class TimeStampDataIFRExtension
    {
        #region constants
        /// <summary>
        /// The ifr node name used for storing the timestamp data.
        /// </summary>
        public const string TimeStampDataIFRNodeName = "TimeStampData";
        // The attribute name of 'Modified'
        private const string TSModified             = "T0";
        // The attribute name of 'LoadRelevantModified'
        private const string TSLoadRelevantModified = "T1";
        // The attribute name of 'InterfaceModified'
        private const string TSInterfaceModified    = "T2";
        // The attribute name of 'CodeModified'
        private const string TSCodeModified         = "T3";
        // The attribute name of 'StructureModified'
        private const string TSStructureModified    = "T4";
        // The attribute name of 'ParameterModified'
        private const string TSParameterModified    = "T5";
        // The attribute name of 'OffsetRelevantModified'
        // (actually should be offset-irrelevant modified, but the MAKE didn't know
        // about it. For compatibility reasons we don't rename the IFR attribute name)
        private const string TSOffsetRelevantModified = "T7";
        // The attribute name of 'DataChildrenModified'
        private const string TSDataChildrenModified = "T8";
        #endregion

        #region IFR

        /// <summary>
        /// Applies the initial IFR attributes to the time-stamp data.
        /// </summary>
        /// <param name="timeStampData">The timestamp data.</param>
        /// <param name="dict">The dictionary which holds the IFR attributes.</param>
        public static void ApplyInitialIFRAttributes(this ITimestampData timeStampData, IDictionary<string, object> dict)
        {
            if (timeStampData == null)
            {
                throw new ArgumentNullException("timeStampData");
            }

            if (dict == null)
            {
                throw new ArgumentNullException("dict");
            }

            // Holds each dictionary value in turn; a key that is absent leaves the matching
            // timestamp unchanged.
            object value;

            if (dict.TryGetValue("Modified", out value))
            {
                timeStampData.Modified = GetTimestamp(value);
            }

            if (dict.TryGetValue("LoadRelevantModified", out value))
            {
                timeStampData.LoadRelevantModified = GetTimestamp(value);
            }

            if (dict.TryGetValue("InterfaceModified", out value))
            {
                timeStampData.InterfaceModified = GetTimestamp(value);
            }

            if (dict.TryGetValue("CodeModified", out value))
            {
                timeStampData.CodeModified = GetTimestamp(value);
            }

            if (dict.TryGetValue("StructureModified", out value))
            {
                timeStampData.StructureModified = GetTimestamp(value);
            }

            if (dict.TryGetValue("ParameterModified", out value))
            {
                timeStampData.ParameterModified = GetTimestamp(value);
            }

            // OffsetsValid is set only when this key is present, so a dictionary without it leaves
            // the make data's offset flag as it was.
            if (dict.TryGetValue("OffsetRelevantModified", out value))
            {
                timeStampData.OffsetRelevantModified = GetTimestamp(value);

                // IMPORTANT: if we got no OffsetRelevantModified in the dictionary then the
                // 'OffsetValid' flag should also not be set't. Otherwise the data
                // structures offsets are invalid and cause a rebuilding on each DLC access.
                ((IAttributeSet)timeStampData).CoreObject.GetAttributeSet<IMakeData>().OffsetsValid = true;
            }
            
            // Read under the name "OMSpTypeModified", which is what the "T8" attribute maps to in
            // s_TSMapping, so a save followed by a load returns the same value.
            if (dict.TryGetValue("OMSpTypeModified", out value))
            {
                timeStampData.OMSpTypeModified = GetTimestamp(value);
            }
        }

        /// <summary>
        /// evaluate datetime in a clear and safe way
        /// </summary>
        /// <param name="dictValue"></param>
        /// <returns></returns>
        private static DateTime GetTimestamp(object dictValue)
        {
            // A value that is already a DateTime is returned as it is. Any other value is cast to
            // long and read as UTC ticks, so a boxed int or a string throws InvalidCastException,
            // and a null value throws too.
            DateTime? dt = dictValue as DateTime?;
            // Example: 621355968000000000 ticks gives 1970-01-01 00:00 UTC.
            return dt.HasValue ? dt.GetValueOrDefault() : new DateTime((long)dictValue, DateTimeKind.Utc);
        }

        /// <summary>
        /// Saves the time-stamp data to the specified IFR file.
        /// </summary>
        /// <param name="timeStampData">The timestamp data.</param>
        /// <param name="xmlWriter">Specifies the text file in which the time-stamp data will be stored.
        /// The passed xmlWriter must not be null.
        /// </param>
        /// <exception cref="ArgumentNullException"><c>timeStampData</c> or <c>xmlWriter</c> was null.</exception>
        /// <exception cref="ArgumentException">The passed time-stamp data is bound to a deleted or TRef
        /// core-object.</exception>
        public static void SaveTimeStampDataToIFR(this ITimestampData timeStampData, XmlWriter xmlWriter)
        {
            // Verify the input parameters.
            if (timeStampData == null)
            {
                throw new ArgumentNullException("timeStampData");
            }

            if (xmlWriter == null)
            {
                 throw new ArgumentNullException("xmlWriter", "A valid non null XMLTextWriter needs to be specified!");
            }

            // Timestamp data may not be bound to a deleted container (is deleted or deleting).
            // Also timestamp data must not be stored in a TRef core-object.
            var coreObject = ((IAttributeSet)timeStampData).CoreObject;
            
            // Checked before WriteStartElement, so a rejected object leaves no partial element in
            // the writer.
            if (coreObject.IsDeleted || coreObject.IsDeleting || coreObject.IsTRef)
            {
                throw new ArgumentException("The passed time-stamp data is bound to a deleted or TRef core-object!", "timeStampData");
            }
            // All required attributes are here => write the XML node.
            xmlWriter.WriteStartElement(TimeStampDataIFRNodeName);

            // Every value is written as a decimal tick count, which GetAttributesInitializer
            // parses back with long.TryParse.
            string lastModificationTime = timeStampData.Modified.Ticks.ToString();
            string loadRelevantModified = timeStampData.LoadRelevantModified.Ticks.ToString();
            // A zero tick count (DateTime.MinValue) falls back to the Modified ticks, so T1 and T3
            // are never written as 0 unless Modified is 0 as well. The other attributes are
            // written as they are, even when zero.
            if (loadRelevantModified.Equals("0"))
                loadRelevantModified = lastModificationTime;
            string codeModified = timeStampData.CodeModified.Ticks.ToString();
            if (codeModified.Equals("0"))
                codeModified = lastModificationTime;

            xmlWriter.WriteAttributeString(TSModified,             lastModificationTime);
            xmlWriter.WriteAttributeString(TSLoadRelevantModified, loadRelevantModified);
            xmlWriter.WriteAttributeString(TSInterfaceModified,    timeStampData.InterfaceModified.Ticks.ToString());
            xmlWriter.WriteAttributeString(TSCodeModified,         codeModified);
            xmlWriter.WriteAttributeString(TSStructureModified,    timeStampData.StructureModified.Ticks.ToString());
            xmlWriter.WriteAttributeString(TSParameterModified,    timeStampData.ParameterModified.Ticks.ToString());
            xmlWriter.WriteAttributeString(TSOffsetRelevantModified,  timeStampData.OffsetRelevantModified.Ticks.ToString());
            // The OMSpTypeModified value goes to "T8", the attribute named for
            // DataChildrenModified; s_TSMapping maps it back the same way.
            xmlWriter.WriteAttributeString(TSDataChildrenModified, timeStampData.OMSpTypeModified.Ticks.ToString());

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns a dictionary initializer with time-stamp attributes.
        /// </summary>
        /// <param name="xmlReader">The IFR reader.</param>
        /// <returns></returns>
        public static PEDictionary<string, object> GetAttributesInitializer(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            PEDictionary<string, object> attributes = new PEDictionary<string, object>();

            // An element with no attributes gives an empty initializer, which leaves every
            // timestamp unchanged when it is applied.
            if (!xmlReader.HasAttributes)
            {
                return attributes;
            }

            // This moves the reader onto the attributes; the loop below ends on the last
            // attribute, not on the element.
            if (!xmlReader.MoveToFirstAttribute())
            {
                return attributes;
            }

            do
            {
                string attributeName;
                long attrValue;
                // Unknown attribute names and values that are not numbers are skipped without an
                // error. Add would throw on a duplicate key, but XML does not allow repeated
                // attributes.
                if (s_TSMapping.TryGetValue(xmlReader.Name, out attributeName) && long.TryParse(xmlReader.Value, out attrValue))
                {
                    // The ticks are read back as UTC, the same kind GetTimestamp uses for raw long
                    // values.
                    attributes.Add(attributeName, new DateTime(attrValue, DateTimeKind.Utc));
                }
            }
            while (xmlReader.MoveToNextAttribute());

            return attributes;
        }

        // Mapping to transform the serialized abbreviation to the timestamp attribute name
        private static readonly PEDictionary<string, string> s_TSMapping = new PEDictionary<string, string>()
        {
            { TSModified,               "Modified"               },
            { TSLoadRelevantModified,   "LoadRelevantModified"   },
            { TSInterfaceModified,      "InterfaceModified"      },
            { TSCodeModified,           "CodeModified"           },
            { TSStructureModified,      "StructureModified"      },
            { TSParameterModified,      "ParameterModified"      },
            { TSOffsetRelevantModified, "OffsetRelevantModified" },
            { TSDataChildrenModified,   "OMSpTypeModified"       },
        };

        #endregion //IFR
    }
}
