/*
 * Converts identifier XML from the 11 format to the 12 format. IdentAdjustment passes the target
 * version "12.0" to the base helper. The caller invokes ReadAccess with the reader on an Access
 * start element, and ReadAccess writes that element again around a reworked first child. In Tag
 * scope, Real constants are parsed again and written with a BinHex value. A WelratorStorage child
 * becomes an InterfaceAccess element when it holds an AccessObject with an AbsOffset; otherwise
 * its buffered markup goes to ProcessXml. All other children go to CopyElementWithAttributes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Siemens.Welrator.Lang.Common.DOLExternal.Common;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport.Common;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.RuleSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.Utilities.ValidatedObjectIds;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Converter for one format step; only Access content is reworked here, and the other hooks
    /// stay as IdentXmlConverter defines them.
    /// </summary>
    internal class IdentXmlConverterV11ToV12 : IdentXmlConverter
    {
        /// <summary>
        /// Owning XML manager; its ParentBaseIdentManager supplies the WorkingContext that is
        /// needed when a Real constant is parsed again.
        /// </summary>
        private readonly GeneralIdentManagerXml m_IdentManagerXml;
        /// <summary>
        /// Parse-constants interface from ExtractionInterface, handed to
        /// IdentXmlReaderV14.GetInitInfofromXml so the old constant value can be decoded.
        /// </summary>
        private readonly IParseConstants m_ParseConstants;

        internal IdentXmlConverterV11ToV12(GeneralIdentManagerXml identManagerXml)
        {
            m_IdentManagerXml = identManagerXml;
            m_ParseConstants = identManagerXml.ParentBaseIdentManager.ExtractionInterface;
        }

        internal override void IdentAdjustment(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            // Only the target version string differs between the converters for each step.
            IdentAdjustmentWithNewVersion(xmlReader, xmlTextWriter, "12.0");
        }

        internal override void ReadAccess(OperandScope scope, string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // The identifier name is not used in this step; only the scope decides how a Constant
            // child is handled.
            ReadAccess(scope, identXmlReader, xmlTextWriter);
        }

        /// <summary>
        /// Writes a start tag with the reader's current name, advances one node, and converts at
        /// most the first child element; the end tag is written only if the reader then sits on the
        /// Access end element, otherwise the element stays open on the writer.
        /// </summary>
        private void ReadAccess(OperandScope scope, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(identXmlReader.Name);
            // Moves off the Access start tag; IsStartElement below also skips whitespace before
            // testing for a child element.
            identXmlReader.Read();

            if (identXmlReader.IsStartElement())
            {
                switch (identXmlReader.Name)
                {
                    case "Constant":
                        // Only tag constants change format in this step; constants in any other
                        // scope are carried over unchanged.
                        if (scope == OperandScope.Tag)
                        {
                            WriteTagConstant(identXmlReader, xmlTextWriter);
                        }
                        else
                        {
                            CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                        }
                        break;

                    case "WelratorStorage":
                        WriteWelratorStorage(identXmlReader, xmlTextWriter);
                        break;

                    default:
                        CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                        break;
                }
            }

            if (identXmlReader.Name == "Access" && identXmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlTextWriter.WriteEndElement();
            }
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private void WriteWelratorStorage(XmlReader origReader, XmlTextWriter xmlTextWriter)
        {
            // fetch the WelratorStorage data from current XML file
            string ssAccess = origReader.ReadOuterXml();
            // ReadOuterXml has already consumed the whole WelratorStorage subtree from the
            // original reader, so the markup is kept as a string that can be scanned here and read
            // a second time by the fallback below.
            XmlReader ssAccessReader = XmlReader.Create(new StringReader(ssAccess));

            ssAccessReader.Read(); // to move to 'WelratorStorage' element

            // Collects offset, access modifier and type for WriteAbsInterfaceAccess; an
            // AccessObject found below overwrites the offset and type.
            SimaticStorageXmlType ssAccessReaderData = new SimaticStorageXmlType();

            // fetch element containing parmeters of SS
            TypeClass typeOfWelratorStorage = TypeClass.Undef;
            // Defaults used when an attribute is missing or empty: Undef type, no type name and
            // RId 0.
            string typeNameOfWelratorStorage = null;
            uint typeRidofWelratorStorage = 0;

            // Enum.Parse throws on a name that is not in TypeClass, and uint.Parse throws on
            // non-numeric text or values above uint.MaxValue, so malformed attributes abort the
            // conversion.
            if (string.IsNullOrEmpty(ssAccessReader["Type"]) == false)
                typeOfWelratorStorage = (TypeClass)System.Enum.Parse(typeof(TypeClass), ssAccessReader["Type"]);
            if (string.IsNullOrEmpty(ssAccessReader["TypeName"]) == false)
                typeNameOfWelratorStorage = ssAccessReader["TypeName"];
            if (string.IsNullOrEmpty(ssAccessReader["RId"]) == false)
                typeRidofWelratorStorage = uint.Parse(ssAccessReader["RId"]);

            // Type built from the WelratorStorage attributes; it survives only if the scan below
            // finds no usable AccessObject, and then the fallback ignores it anyway.
            ssAccessReaderData.ImType = ImTypeFactory.CreateImTypeSpecific(typeOfWelratorStorage, typeNameOfWelratorStorage, typeRidofWelratorStorage);

            if (string.IsNullOrEmpty(ssAccessReader["AbsOffset"]) == false)
                ssAccessReaderData.AbsOffset = uint.Parse(ssAccessReader["AbsOffset"]);

            if (string.IsNullOrEmpty(ssAccessReader["AccessModifier"]) == false)
                ssAccessReaderData.AccessModifier = (AccessModifier)System.Enum.Parse(typeof(AccessModifier), ssAccessReader["AccessModifier"]);

            // Decides between writing an InterfaceAccess element and the general fallback.
            bool accessObjectFound = false;

            // reading the data in, we need to read the Access Object
            while (true)
            {
                // Reaching the end of the buffered markup ends the scan.
                if (!ssAccessReader.Read())
                    break;

                // The first AccessObject start tag settles the result; later ones are never looked
                // at.
                if (ssAccessReader.Name == "AccessObject" &&
                    ssAccessReader.NodeType != XmlNodeType.EndElement)
                {
                    // An AccessObject without AbsOffset stops the scan with nothing found, so the
                    // whole WelratorStorage goes to the fallback.
                    if (string.IsNullOrEmpty(ssAccessReader["AbsOffset"]))
                        break;

                    // Offset and type from the AccessObject replace those from WelratorStorage.
                    // The type comes from the type class alone, and a missing Type attribute makes
                    // Enum.Parse throw.
                    ssAccessReaderData.AbsOffset = uint.Parse(ssAccessReader["AbsOffset"]);

                    TypeClass typeFromXml = (TypeClass)System.Enum.Parse(typeof(TypeClass), ssAccessReader["Type"]);
                    ssAccessReaderData.ImType = ImTypeFactory.CreateImTypeFromOperandType(typeFromXml);

                    // access object found, so write it out and we are done.
                    WriteAbsInterfaceAccess(xmlTextWriter, ssAccessReaderData);

                    accessObjectFound = true;

                    break;
                }

                // The scan also stops at the end tag of any listed container, so an AccessObject
                // placed after, for example, a closed nested GlobalAccess is never reached.
                if (ssAccessReader.Name == "WelratorStorage" ||
                    ssAccessReader.Name == "GlobalAccess" ||
                    ssAccessReader.Name == "StructuredTagAccess" ||
                    ssAccessReader.Name == "InterfaceAccess" ||
                    ssAccessReader.Name == "DataTypeAccess" ||
                    ssAccessReader.Name == "MultiInstanceAccess" ||
                    ssAccessReader.Name == "Access")
                {
                    if (ssAccessReader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                }
            }

            // The scanning reader is finished; the fallback needs a fresh reader positioned at the
            // start of the string.
            ssAccessReader.Close();

            // retrieved nothing, so just go on with the general write-out
            if (accessObjectFound == false)
            {
                // Reads the same buffered string again from the beginning, because the first
                // reader has already moved past the content.
                XmlReader origReader2 = XmlReader.Create(new StringReader(ssAccess));
                ProcessXml(origReader2, xmlTextWriter);
                origReader2.Close();
            }
        }

        /// <summary>
        /// Writes an empty InterfaceAccess element with five attributes; TypeName and RId come from
        /// the ImType, so they reflect the AccessObject type when one was found.
        /// </summary>
        private static void WriteAbsInterfaceAccess(XmlTextWriter xmlTextWriter, SimaticStorageXmlType data)
        {
            // write out abs. interface access
            xmlTextWriter.WriteStartElement("InterfaceAccess");
            xmlTextWriter.WriteAttributeString("AbsOffset", data.AbsOffset.ToString());
            xmlTextWriter.WriteAttributeString("AccessModifier", data.AccessModifier.ToString());
            xmlTextWriter.WriteAttributeString("Type", data.ImType.TypeClass.ToString());
            xmlTextWriter.WriteAttributeString("TypeName", data.ImType.Name);
            xmlTextWriter.WriteAttributeString("RId", data.ImType.Rid.ToString());
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Converts a tag Constant. Only the type named "Real" is rewritten; every other type,
        /// including a missing Type attribute, is passed to CopyElementWithAttributes.
        /// </summary>
        private void WriteTagConstant(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            string typeString = identXmlReader["Type"];
            if (typeString != TypeClass.Real.ToString())
            {
                CopyElementWithAttributes(identXmlReader, xmlTextWriter);
            }
            else
            {
                // The decoded LReal value is turned into text with "e16" and the invariant culture
                // and then parsed as Real. For example, 2.5 becomes "2.5000000000000000e+000",
                // with a '.' separator whatever the machine locale.
                IInitInfo iInitInfo = 
                    Constant.ParseInitValue(IdentXmlReaderV14.GetInitInfofromXml(identXmlReader, m_ParseConstants).LRealVal.ToString("e16", CultureInfo.InvariantCulture),
                                            TypeClass.Real,
                                            m_IdentManagerXml.ParentBaseIdentManager.WorkingContext);

                // Type, TypeName and RId are copied from the input, while Format and FormatFlags
                // come from the parsed result.
                xmlTextWriter.WriteStartElement("Constant");
                xmlTextWriter.WriteAttributeString("Type", typeString);
                xmlTextWriter.WriteAttributeString("TypeName", identXmlReader["TypeName"]);
                xmlTextWriter.WriteAttributeString("RId", identXmlReader["RId"]);
                xmlTextWriter.WriteAttributeString("Format", iInitInfo.ConstantFormat.ToString());

                // write value as BinHex
                MemoryStream ms = new MemoryStream();
                // Closing the BinaryWriter also closes the MemoryStream, but ToArray still returns
                // the written bytes, which are in little-endian order.
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(iInitInfo.Value64);
                bw.Flush();
                bw.Close();
                byte[] targetBuffer = ms.ToArray();

                xmlTextWriter.WriteStartAttribute("Value");
                // Each byte becomes two hex characters in the Value attribute.
                xmlTextWriter.WriteBinHex(targetBuffer, 0, targetBuffer.Length);
                xmlTextWriter.WriteEndAttribute();

                xmlTextWriter.WriteAttributeString("FormatFlags", iInitInfo.ConstantFormatFlags.ToString());
                xmlTextWriter.WriteEndElement();
            }
        }
    }
}
