/*
 * Converts identifier XML from the 12.0.1 format to the 13 format, with "13.0" passed as the
 * target version. Every failsafe attribute written through WriteFailsafeAttribute becomes "false",
 * because the old format has no such value to copy. ReadAccess rewrites an Expression child of an
 * Access element and hands any other child to CopyElementWithAttributes.
 */
using System.Xml;
using Siemens.Welrator.Lang.Common.DOLExternal.Common;
using Siemens.Welrator.Lang.Common.DOLInternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Needs no constructor state, unlike the earlier steps, because nothing is parsed against a
    /// working context.
    /// </summary>
    internal class IdentXmlConverterV12_0_1ToV13 : IdentXmlConverter
    {
        internal override void IdentAdjustment(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            IdentAdjustmentWithNewVersion(xmlReader, xmlTextWriter, "13.0");
        }

        /// <summary>
        /// The input value is ignored and the same literal is written every time.
        /// </summary>
        protected override void WriteFailsafeAttribute(XmlTextWriter xmlTextWriter, XmlReader identXmlReader)
        {
            xmlTextWriter.WriteAttributeString(FailSafeXmlString, "false");
        }

        internal override void ReadAccess(OperandScope scope, string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // Scope and name are not used in this step.
            ReadAccess(identXmlReader, xmlTextWriter);
        }

        /// <summary>
        /// Writes the Access tag again, converts its first child and closes only when the reader
        /// lands on the Access end element.
        /// </summary>
        private void ReadAccess(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(identXmlReader.Name);
            identXmlReader.Read();

            if (identXmlReader.IsStartElement())
            {
                if (identXmlReader.Name == "Expression")
                {
                    WriteExpression(identXmlReader, xmlTextWriter);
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

        /// <summary>
        /// Only BRIVOBEX_UId is kept; type, type name and RId are replaced by an undefined type, and any
        /// other attributes are dropped.
        /// </summary>
        private void WriteExpression(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("Expression");
            xmlTextWriter.WriteAttributeString("BRIVOBEX_UId", identXmlReader["BRIVOBEX_UId"]);
            // The undefined type supplies all three type attributes, so any expression type stored
            // in the input is discarded.
            IImType imType = ImTypeFactory.CreateUndefType();
            xmlTextWriter.WriteAttributeString("Type", imType.TypeClass.ToString());
            xmlTextWriter.WriteAttributeString("TypeName", imType.Name);
            xmlTextWriter.WriteAttributeString("RId", imType.Rid.ToString());

            xmlTextWriter.WriteEndElement();
        }
    }
}
