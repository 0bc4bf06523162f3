using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the attributes present in "OpenCon" tag children in Openness file.
    /// </summary>
    public class OpenConAttributesOpns
    {
        /// <summary>
        /// Gets or sets the UId.
        /// </summary>
        /// <value>
        /// The UId.
        /// </value>
        public int UId { get; set; }

        /// <summary>
        /// Deserializes the xml contents to OpenConAttributesOpns class.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="parentUid">Name and Uid of the parent.</param>
        /// <returns>OpenConAttributesOpns object containing seriailezd xml information.</returns>
        /// <exception cref="System.ArgumentNullException">xmlReader</exception>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">Openness_FeedBack_MissingMandatoryAttribute</exception>
        public static OpenConAttributesOpns Import(System.Xml.XmlReader xmlReader, string parentUid)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            OpenConAttributesOpns attributes = new OpenConAttributesOpns();

            bool uidDefined = false;
            int uid = 0;

            // The caller's parent id is passed, so a malformed UId error names the parent, as the
            // missing-UId error below does.
            Siemens.Welrator.PlcLanguages.BlockLogic.Openness.GeneralAttributesOpns.Import(xmlReader, parentUid, ref uidDefined, ref uid);

            if (!uidDefined)
            {
                // The error text names the OpenCon element being read.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new Siemens.Automation.Basics.MultilingualText[] { (Siemens.Automation.Basics.MultilingualText)"UId", (Siemens.Automation.Basics.MultilingualText)"OpenCon", (Siemens.Automation.Basics.MultilingualText)parentUid });
            }

            attributes.UId = uid;

            return attributes;
        }

        /// <summary>
        /// Fills the specified uid.
        /// </summary>
        /// <param name="UId">The uId.</param>
        /// <returns>OpenConAttributesOpns class containing the UId information.</returns>
        public static OpenConAttributesOpns Fill(int UId)
        {
            OpenConAttributesOpns attributes = new OpenConAttributesOpns();
            attributes.UId = UId;

            return attributes;
        }

        /// <summary>
        /// Exports the specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance used for serialization of OpenConAttributesOpns object.</param>
        /// <param name="openConAttributesOpns">The open con attribute opns instance holding the Uid of attributes element.</param>
        /// <exception cref="System.ArgumentNullException">xmlWriter</exception>
        /// <exception cref="System.ArgumentNullException">openConAttributesOpns</exception>
        public static void Export(System.Xml.XmlWriter xmlWriter, OpenConAttributesOpns openConAttributesOpns)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (openConAttributesOpns == null)
            {
                throw new System.ArgumentNullException("openConAttributesOpns");
            }

            // UId is always written, because the import makes it mandatory.
            xmlWriter.WriteAttributeString("UId", openConAttributesOpns.UId.ToString());
        }
    }
}
