/*
 * Maps Invisible elements, each naming a connection by its Name attribute, between Openness XML
 * and an exchange part. InvisibleOpns.Import and Export wrap the attribute class, which does the
 * actual reading and writing of Name, and Create registers every name on the part.
 * InvisibleAttributeOpns.Fill builds the attributes from a pin name when data comes from the model
 * rather than from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Output relevant openness data for the class Invisible.
    /// </summary>
    public class InvisibleOpns
    {
        #region Properties

        public InvisibleAttributeOpns Attributes { get; set; }

        #endregion

        /// <summary>
        /// The reader must be positioned on the Invisible element so its Name attribute can be
        /// read; the reader is not advanced.
        /// </summary>
        public static InvisibleOpns Import(XmlReader xmlReader, string parentUId = "")
        {
            var invisibleOpns = new InvisibleOpns();
            invisibleOpns.Attributes = InvisibleAttributeOpns.Import(xmlReader, parentUId);

            return invisibleOpns;
        }

        internal static void Create(
            IList<InvisibleOpns> iList, Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange.IExchangePartEOM newPart)
        {
            if (iList == null)
            {
                throw new ArgumentNullException("iList");
            }
            if (newPart == null)
            {
                throw new ArgumentNullException("newPart");
            }

            // Every entry needs non-null Attributes; each name is registered in list order,
            // duplicates included.
            foreach (var v in iList)
            {
                newPart.AddInvisibleForConnection(v.Attributes.Name);
            }
        }

        public static void Export(
            XmlWriter xmlWriter, CompileUnitExportFlags flags, InvisibleOpns invisible, ProgrammingLanguage language = ProgrammingLanguage.AWL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (invisible == null)
            {
                throw new ArgumentNullException("invisible");
            }

            xmlWriter.WriteStartElement("Invisible");
            InvisibleAttributeOpns.Export(xmlWriter, invisible.Attributes);

            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Output relevant openness data for the class Invisible.
    /// </summary>
    public class InvisibleAttributeOpns
    {
        #region Properties
        public string Name { get; set; }

        public bool IsNameDefined { get; set; }

        #endregion

        /// <summary>
        /// An absent or empty Name leaves IsNameDefined false and skips the name check, so such
        /// names are never exported.
        /// </summary>
        public static InvisibleAttributeOpns Import(XmlReader xmlReader, string parentUId = "")
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var invisibleOpns = new InvisibleAttributeOpns();
            invisibleOpns.Name = xmlReader.GetAttribute("Name");
            invisibleOpns.IsNameDefined = !string.IsNullOrEmpty(invisibleOpns.Name);
            if (invisibleOpns.IsNameDefined)
            {
                OpnsStaticHelper.CheckForName(invisibleOpns.Name, "Name", "Invisible", parentUId);
            }

            return invisibleOpns;
        }

        #region Fill

        internal static InvisibleAttributeOpns Fill(string pinName)
        {
            var invisibleOpns = new InvisibleAttributeOpns();
            // Unlike Import, an empty pin name still counts as defined here and is exported as an
            // empty attribute; only null leaves it undefined.
            if (pinName != null)
            {
                invisibleOpns.IsNameDefined = true;
                invisibleOpns.Name = pinName;
            }

            return invisibleOpns;
        }

        #endregion //Fill

        public static void Export(XmlWriter xmlWriter, InvisibleAttributeOpns invisibleAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (invisibleAttributeOpns == null)
            {
                throw new ArgumentNullException("invisibleAttributeOpns");
            }

            // The Name attribute is written only when defined, so an undefined name yields an
            // Invisible element with no attributes.
            if (invisibleAttributeOpns.IsNameDefined)
            {
                xmlWriter.WriteAttributeString("Name", invisibleAttributeOpns.Name);
            }
        }
    }
}
