using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class extends the generic Attributes of an Openness opns element regarding calls
    /// </summary>
    public class CallAttributesOpns : IPartAttributeGroup
    {
        /// <summary>
        /// gets or sets the UId, wich represent the position of the
        /// element in the orignal block graph.
        /// </summary>
        public int UId { get; set; }

        /// <summary>
        /// Reads in special atrbutes for call element.
        /// The XmlReaders current position has to be on a call element.
        /// </summary>
        /// <param name="xmlReader">the xml reader</param>
        /// <param name="parentUId">the UId of the Parent element</param>
        /// <returns>the imported CallAttributeOpns</returns>
        public static CallAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var callAttributeOpns = new CallAttributesOpns();

            // Get UID                       
            var UId = xmlReader.GetAttribute("UId");
            if (!string.IsNullOrEmpty(UId))
            {
                // set parentUId to check only the localname of the Attribute
                parentUId = UId;
            }

            int id;
            // UId is Mandatory check validity of the Id Attribute
            if (!Int32.TryParse(UId, out id))
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_MissingMandatoryAttribute",
                    new List<MultilingualText>() { "UId", "Call", parentUId }.ToArray());
            }

            callAttributeOpns.UId = id;
            return callAttributeOpns;
        }

        /// <summary>
        /// converts CallAttributeOpns to xml
        /// </summary>
        /// <param name="xmlWriter">the x xmlWriter the create the xmltag</param>
        /// <param name="flags">the exportflags for a partialopns export</param>
        /// <param name="callAttributeOpns">the opnsobject which contain the informations
        /// which needs to be exported</param>
        /// <param name="language"></param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, CallAttributesOpns callAttributeOpns, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            // check parameter
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (callAttributeOpns == null)
            {
                throw new ArgumentNullException("callAttributeOpns");
            }

            // The value is written with the current culture's integer format, which is what
            // import's Int32.TryParse reads back.
            xmlWriter.WriteAttributeString("UId", callAttributeOpns.UId.ToString());
        }
    }
}
