using System;
using System.Xml;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Utilities for ObjectOriginInfo IFR serializing and deserializing
    /// </summary>
    public static class ObjectOriginInfoIFRUtilities
    {
        /// <summary>
        /// IFR node name that represents serialized <see cref="IObjectOriginInfoData"/>
        /// </summary>
        public const string ObjectOriginInfoDataIFRNodeName = "ObjectOriginInfoData";
        private const string s_ClientId = "ClientId";
        private const string s_DetailsId = "DetailsId";

        /// <summary>
        /// Format objectOriginInfo into IFR string using writer
        /// </summary>
        /// <param name="originInfo">object to serialize</param>
        /// <param name="xmlWriter">writer to use when serializing</param>
        public static void SaveObjectOriginInfoDataToIFR(this IObjectOriginInfoData originInfo, XmlWriter xmlWriter)
        {
            if (originInfo == null) { throw new ArgumentNullException(nameof(originInfo)); }
            if (xmlWriter == null) { throw new ArgumentNullException(nameof(xmlWriter)); }

            Guid clientId = originInfo.ClientId;
            // An empty client id means there is no origin information, so no element is written at
            // all and the reader gets nothing to parse.
            if (clientId == Guid.Empty) { return; }

            xmlWriter.WriteStartElement(ObjectOriginInfoDataIFRNodeName);
            xmlWriter.WriteAttributeString(s_ClientId, clientId.ToString());

            ulong detailsId = originInfo.DetailsId;
            // A zero details id is left out, and on reading a missing attribute simply leaves the
            // key absent, so zero and absent mean the same.
            if (detailsId != default(ulong))
            {
                xmlWriter.WriteAttributeString(s_DetailsId, detailsId.ToString());
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Get a dictionary of <see cref="ObjectOriginInfoData"/> attributes from the IFR xml
        /// </summary>
        /// <param name="xmlReader">XmlReader that cursor already on <see cref="ObjectOriginInfoDataIFRNodeName"/></param>
        /// <returns>parsed dictionary</returns>
        public static PEDictionary<string, object> GetAttributesInitializer(XmlReader xmlReader)
        {
            if (xmlReader == null) { throw new ArgumentNullException(nameof(xmlReader)); }

            var result = new PEDictionary<string, object>();

            // The reader must sit on the element itself; the do-while then walks its attributes,
            // beginning with the first one.
            if (!xmlReader.HasAttributes) { return result; }

            do
            {
                Guid clientId;
                // Attributes whose value does not parse are skipped silently, and unknown
                // attribute names are ignored.
                if (xmlReader.Name == ObjectOriginInfoIFRUtilities.s_ClientId &&
                    Guid.TryParse(xmlReader.Value, out clientId))
                {
                    // Add throws if the same attribute name appears twice on the element.
                    result.Add(ObjectOriginInfoIFRUtilities.s_ClientId, clientId);
                }

                ulong detailsId;
                if (xmlReader.Name == ObjectOriginInfoIFRUtilities.s_DetailsId &&
                    ulong.TryParse(xmlReader.Value, out detailsId))
                {
                    result.Add(ObjectOriginInfoIFRUtilities.s_DetailsId, detailsId);
                }
            }
            while (xmlReader.MoveToNextAttribute());

            return result;
        }
    }
}
