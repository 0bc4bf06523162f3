using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents a NameCon for an Exchange Part
    /// </summary>
    public class NameConOpns
    {
        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        public NameConAttributeOpns Attributes { get; set; }

        /// <summary>
        /// Import Opns structure into local memory
        /// </summary>
        /// <param name="xmlReader">XML READER</param>
        /// <param name="parentUId">The owner of this NameCon</param>
        /// <returns>NameCon Opns class that is initialized</returns>
        public static NameConOpns Import(System.Xml.XmlReader xmlReader, String parentUId)
        {
            if (xmlReader == null)
            {
                throw new System.ArgumentNullException("xmlReader");
            }

            NameConOpns opns = new NameConOpns();
            // Attributes are read before the reader moves, while it still sits on the NameCon
            // start tag.
            opns.Attributes = NameConAttributeOpns.Import(xmlReader, parentUId);

            // For a non-empty NameCon this advances the reader one node; a ViewInfo child directly
            // inside it is rejected. An empty <NameCon/> is never read past.
            if (!(xmlReader.IsEmptyElement && xmlReader.Name == "NameCon") && xmlReader.Read() && xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.Name == "ViewInfo")
            {
                // The error is reported against the NameCon's own UId, which the attribute import
                // has already made mandatory.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (Siemens.Automation.Basics.MultilingualText)"ViewInfo", (Siemens.Automation.Basics.MultilingualText)"Tag", (Siemens.Automation.Basics.MultilingualText)opns.Attributes.UId.ToString());
            }

            return opns;
        }

        /// <summary>
        /// Fill Opns structure into local memory
        /// </summary>
        /// <param name="UId">The owner of this NameCon</param>
        /// <param name="pinXML">The name of the connection.</param>
        /// <returns>NameCon Opns class that is initialized</returns>
        public static NameConOpns Fill(int UId, string pinXML)
        {
            NameConOpns nameConOpns = new NameConOpns();
            nameConOpns.Attributes = NameConAttributeOpns.Fill(UId, pinXML);

            return nameConOpns;
        }

        /// <summary>
        /// Exporting of NameCon
        /// </summary>
        internal static void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags, NameConOpns nameConOpns, ProgrammingLanguage language = ProgrammingLanguage.LAD)
        {
            // The flags and language parameters do not change the output.
            xmlWriter.WriteStartElement("NameCon");
            NameConAttributeOpns.Export(xmlWriter, nameConOpns.Attributes);
            xmlWriter.WriteEndElement();
        }
    }
}
