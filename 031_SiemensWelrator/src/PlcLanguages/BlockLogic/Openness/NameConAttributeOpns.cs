using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class contains the attributes present in "Part" tag children tag in Openness file.
    /// </summary>
    public class NameConAttributeOpns
    {
        /// <summary>
        /// Gets or sets the UId.
        /// </summary>
        /// <value>
        /// The UId.
        /// </value>
        public int UId { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>
        /// The Name.
        /// </value> 
        public string Name { get; set; }

        /// <summary>
        /// Import Opns structure into local memory
        /// </summary>
        /// <param name="xmlReader">XML READER</param>
        /// <param name="parentUId">The owner of this NameCon</param>
        /// <returns>NameCon Opns class that is initialized</returns>
        public static NameConAttributeOpns Import(System.Xml.XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            NameConAttributeOpns attributes = new NameConAttributeOpns();

            bool uidIsDefined = false;
            int uid = 0;
            // The caller's parent id is passed, so a malformed UId error names the parent, as the
            // missing-UId error below does.
            Siemens.Welrator.PlcLanguages.BlockLogic.Openness.GeneralAttributesOpns.Import(xmlReader, parentUId, ref uidIsDefined, ref uid);
            if (!uidIsDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new List<Siemens.Automation.Basics.MultilingualText>() { (Siemens.Automation.Basics.MultilingualText)"UId", (Siemens.Automation.Basics.MultilingualText)"NameCon", (Siemens.Automation.Basics.MultilingualText)parentUId }.ToArray());
            }

            // From here on errors refer to this NameCon's UId instead of the parent's.
            parentUId = uid.ToString();
            attributes.UId = uid;

            attributes.Name = xmlReader.GetAttribute("Name");

            // A null or empty Name is rejected before the name-format check runs.
            if (String.IsNullOrEmpty(attributes.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new List<Siemens.Automation.Basics.MultilingualText>() { (Siemens.Automation.Basics.MultilingualText)"Name", (Siemens.Automation.Basics.MultilingualText)"NameCon", (Siemens.Automation.Basics.MultilingualText)parentUId }.ToArray());
            }

            OpnsStaticHelper.CheckForName(attributes.Name, "Name", "NameCon", parentUId);

            return attributes;
        }

        /// <summary>
        /// Fill Opns structure into local memory
        /// </summary>
        /// <param name="UId">The owner of this NameCon</param>
        /// <param name="Name">The name of the connection.</param>
        /// <returns>NameCon Opns class that is initialized</returns>
        public static NameConAttributeOpns Fill(int UId, string Name)
        {
            NameConAttributeOpns attributes = new NameConAttributeOpns();
            attributes.UId = UId;
            // No validation is done on the filled values; Export writes them as given.
            attributes.Name = Name;

            return attributes;
        }

        /// <summary>
        /// Exports the UId and Name attributes of a NameCon.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter instance.</param>
        /// <param name="nameConAttributeOpns">The attributes to export.</param>
        public static void Export(System.Xml.XmlWriter xmlWriter, NameConAttributeOpns nameConAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            if (nameConAttributeOpns == null)
            {
                throw new System.ArgumentNullException("nameConAttributeOpns");
            }

            xmlWriter.WriteAttributeString("UId", nameConAttributeOpns.UId.ToString());
            // WriteAttributeString with a null value writes an empty attribute.
            xmlWriter.WriteAttributeString("Name", nameConAttributeOpns.Name);
        }

    }
}
