/*
 * Converts identifier XML from the 12 format to the 12.0.1 format, with "12.0.1" passed as the
 * target version. ReadAccess reworks only a Constant child of an Access element, and it needs the
 * identifier name for that. Time-like constants are parsed again from their Value text; all other
 * constants are decoded through IdentXmlReaderV14 and take their text from the decoded result.
 * Each rewritten Constant gains a ValueString attribute next to the value attributes written by
 * ConstantValueUtilities.
 */
using System.Xml;
using Siemens.Welrator.Lang.Common.DOLExternal.Common;
using Siemens.Welrator.Lang.Common.DOLInternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.ValueParser;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLExternal.Utilities.ValidatedObjectIds;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Converter for one format step that adds the textual value to constants.
    /// </summary>
    internal class IdentXmlConverterV12ToV1201 : IdentXmlConverter
    {
        private readonly GeneralIdentManagerXml m_IdentManagerXml;
        /// <summary>
        /// Handed to GetInitInfofromXml for constants that are decoded from their stored value.
        /// </summary>
        private readonly IParseConstants m_ParseConstants;

        internal IdentXmlConverterV12ToV1201(GeneralIdentManagerXml identManagerXml)
        {
            m_IdentManagerXml = identManagerXml;
            m_ParseConstants = identManagerXml.ParentBaseIdentManager.ExtractionInterface;
        }

        internal override void IdentAdjustment(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            IdentAdjustmentWithNewVersion(xmlReader, xmlTextWriter, "12.0.1");
        }

        internal override void ReadAccess(OperandScope scope, string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // The scope plays no part here; the name is passed on because an empty constant value
            // falls back to it.
            ReadAccess(name, identXmlReader, xmlTextWriter);
        }

        /// <summary>
        /// Same pattern as the other steps: write the tag, advance, convert the first child, and
        /// close only on the Access end element.
        /// </summary>
        private void ReadAccess(string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(identXmlReader.Name);
            identXmlReader.Read();

            if (identXmlReader.IsStartElement())
            {
                if (identXmlReader.Name == "Constant")
                {
                    WriteConstant(identXmlReader, xmlTextWriter, name);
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

        private void WriteConstant(XmlReader identXmlReader, XmlTextWriter xmlTextWriter, string identName)
        {
            // Type and Format are parsed before the element is rewritten because together they
            // choose how the value is obtained.
            TypeClass type = GeneralIdentManagerXml.ParseOperandType(identXmlReader["Type"]);
            Format format = GeneralIdentManagerXml.ParseFormat(identXmlReader["Format"]);
            string strVal = identXmlReader["Value"];
            IInitInfo initInfo;

            // Time, LTime and every TypeClass from S5Time through LTod are handled here, so the
            // range relies on the declaration order of that enum; the HexAppArea format is
            // excluded and goes through the stored-value path.
            if ((type == TypeClass.Time ||
                 type == TypeClass.LTime ||
                 (type >= TypeClass.S5Time && type <= TypeClass.LTod)) &&
                format != Format.HexAppArea)
            {
                // An empty or missing Value makes the identifier name itself the text to parse,
                // and that text is also kept as ValueString.
                initInfo = Constant.ParseInitValue(string.IsNullOrEmpty(strVal) ? identName : strVal,
                                                   type,
                                                   m_IdentManagerXml.ParentBaseIdentManager.WorkingContext);
            }
            else
            {
                initInfo = IdentXmlReaderV14.GetInitInfofromXml(identXmlReader, m_ParseConstants);
                // For stored-value constants, ValueString comes from the decoded result rather
                // than from the input attribute.
                strVal = initInfo.ValueString;
            }

            xmlTextWriter.WriteStartElement("Constant");
            xmlTextWriter.WriteAttributeString("Type", type.ToString());
            xmlTextWriter.WriteAttributeString("TypeName", identXmlReader["TypeName"]);
            xmlTextWriter.WriteAttributeString("RId", identXmlReader["RId"]);
            xmlTextWriter.WriteAttributeString("Format", initInfo.ConstantFormat.ToString());
            // The value attributes are written between Format and ValueString, so the attribute
            // order of the output is fixed here.
            ConstantValueUtilities.WriteInitInfoIntoAttribute(initInfo, type, xmlTextWriter);
            xmlTextWriter.WriteAttributeString("ValueString", strVal);
            xmlTextWriter.WriteAttributeString("FormatFlags", initInfo.ConstantFormatFlags.ToString());

            xmlTextWriter.WriteEndElement();
        }
    }
}
