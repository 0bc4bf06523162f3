/*
 * Converts identifier XML from the 13 format to the 13.0.1 format, with "13.0.1" passed as the
 * target version. Failsafe attributes are copied from the input. ReadAccess reworks an MfbUDT
 * child of an Access element and copies any other child. The rewritten MfbUDT keeps its ten known
 * attributes and gains DataChildrenModified.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.Common.DOLExternal.Common;
using Siemens.Welrator.Lang.Common.DOLInternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Converter for one format step that adds a modification stamp to MfbUDT references.
    /// </summary>
    internal class IdentXmlConverterV13ToV13_0_1 : IdentXmlConverter
    {
        internal override void IdentAdjustment(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            IdentAdjustmentWithNewVersion(xmlReader, xmlTextWriter, "13.0.1");
        }

        protected override void WriteFailsafeAttribute(XmlTextWriter xmlTextWriter, XmlReader identXmlReader)
        {
            // Copies the input value unchanged; the previous step is the one that introduced this
            // attribute with "false".
            xmlTextWriter.WriteAttributeString(FailSafeXmlString, identXmlReader[FailSafeXmlString]);
        }

        internal override void ReadAccess(OperandScope scope, string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // Scope and name are not used in this step.
            ReadAccess(identXmlReader, xmlTextWriter);
        }

        /// <summary>
        /// Same Access pattern: write the tag, advance, convert the first child, and close only on
        /// the Access end element.
        /// </summary>
        private void ReadAccess(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(identXmlReader.Name);
            identXmlReader.Read();

            if (identXmlReader.IsStartElement())
            {
                if (identXmlReader.Name == "MfbUDT")
                {
                    WriteMfbUdt(identXmlReader, xmlTextWriter);
                }
                else
                {
                    CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                }
            }

            if (identXmlReader.Name == "Access" && identXmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlTextWriter.WriteEndElement();
            }
        }

        private void WriteMfbUdt(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // Each attribute is read before the new element is started; a missing attribute reads
            // as null, and attributes not listed here are dropped.
            string blockNumber = identXmlReader["BlockNumber"];
            string blockType = identXmlReader["BlockType"];
            string type = identXmlReader["Type"];
            string typeName = identXmlReader["TypeName"];
            string rid = identXmlReader["RId"];
            string structureModifiedTS = identXmlReader["StructureModifiedTS"];
            string interfaceModifiedTS = identXmlReader["InterfaceModifiedTS"];
            string typeObjectId = identXmlReader["TypeObjectId"];
            string versionId = identXmlReader["VersionId"];
            string typeRid = identXmlReader["TypeRId"];

            xmlTextWriter.WriteStartElement("MfbUDT");
            xmlTextWriter.WriteAttributeString("BlockNumber", blockNumber);
            xmlTextWriter.WriteAttributeString("BlockType", blockType);
            xmlTextWriter.WriteAttributeString("Type", type);
            xmlTextWriter.WriteAttributeString("TypeName", typeName);
            xmlTextWriter.WriteAttributeString("RId", rid);
            xmlTextWriter.WriteAttributeString("StructureModifiedTS", structureModifiedTS);
            xmlTextWriter.WriteAttributeString("InterfaceModifiedTS", interfaceModifiedTS);
            xmlTextWriter.WriteAttributeString("TypeObjectId", typeObjectId);
            xmlTextWriter.WriteAttributeString("VersionId", versionId);
            xmlTextWriter.WriteAttributeString("TypeRId", typeRid);

            // Every converted MfbUDT gets the same value, built from DateTime.MinValue with UTC
            // serialization, so nothing from the input feeds this stamp.
            xmlTextWriter.WriteAttributeString("DataChildrenModified", XmlConvert.ToString(DateTime.MinValue, XmlDateTimeSerializationMode.Utc));

            xmlTextWriter.WriteEndElement();
        }
    }
}
