/*
 * Converts an older ident XML layout into the layout marked with Version "1.0", plugging into the
 * base converter's streaming pass through IdentAdjustment. Each Ident is re-read on its own and
 * given a new header, and then its children are walked. The type from a SimpleType element is
 * stored in m_SimpleType, each Access element is dispatched by ReadAccess on its first child to a
 * writer such as WriteSimpleAccess, WriteGlobalAccess, WriteConstant or a block writer, and all
 * other nodes are copied. m_SimpleType is the fallback type for many writers and changes only when
 * a SimpleType element is met, so it carries over from earlier Idents. Every invented timestamp
 * uses m_DateTimeMin.
 */
using System;
using System.Text;
using System.Xml;
using System.Globalization;
using System.IO;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using XmlConvert = Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// XML-Converter for converting Ident version V1.0.5 to V1.0.0
    /// </summary>
    internal class IdentXmlConverterV105ToV11 : IdentXmlConverter
    {
        #region Members
        // Version
        public const int IdentXmlVersionMajor = 1;
        /// <summary>
        /// Together with the major number, forms the "1.0" Version attribute written on each
        /// generated Ident.
        /// </summary>
        public const int IdentXmlVersionMinor = 0;

        /// <summary>
        /// DateTime.MinValue in XML UTC form. It is the default for every generated modification
        /// timestamp and the fallback when ParamModificationTS is absent.
        /// </summary>
        private readonly string m_DateTimeMin = System.Xml.XmlConvert.ToString(DateTime.MinValue, XmlDateTimeSerializationMode.Utc);

        /// <summary>
        /// Type from the most recent SimpleType element. It is set in IdentAdjustment and read by
        /// ReadAccess, WriteSimpleAccess, WriteGlobalAccess, WriteArrayIdent, WriteAccessObject and
        /// WriteConstant, and it is not reset between Idents.
        /// </summary>
        private string m_SimpleType;
        #endregion

        #region Convert from old to new Version
        /// <summary>
        /// Replaces the base no-op. ReadOuterXml moves the outer reader past the Ident, so
        /// ProcessXml detects progress and can adjust an Ident that directly follows.
        /// </summary>
        internal override void IdentAdjustment(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            string identXml = xmlReader.ReadOuterXml();
            XmlReader identXmlReader = XmlReader.Create(new StringReader(identXml));
            identXmlReader.Read();

            xmlTextWriter.WriteStartElement("Ident");
            // Name, Scope, RefID --> RefId
            xmlTextWriter.WriteAttributeString("Name", XmlConvert.Instance.EncodeName(identXmlReader["Name"]));
            var scope = identXmlReader["Scope"];
            // This is a plain text search over the whole subtree, so any element whose name begins
            // with "Constant", at any depth, reclassifies a Global ident.
            if (scope == "Global" && identXml.Contains("<Constant")) // TagConstant
            {
                scope = "Constant";
            }

            // The RefID spelling wins; RefId is read only when RefID is absent or empty.
            var refId = identXmlReader["RefID"];
            if(String.IsNullOrEmpty(refId))
            {
                refId = identXmlReader["RefId"];
            }

            xmlTextWriter.WriteAttributeString("Scope", scope);
            xmlTextWriter.WriteAttributeString("RefId", refId);
            xmlTextWriter.WriteAttributeString("Version", IdentXmlVersionMajor.ToString() + "." + IdentXmlVersionMinor.ToString());

            // Same nesting count as in the base ReadIdentAccessPart: only an Ident end tag at
            // depth 0 ends the walk, so nested Idents that are copied get closed by their own end
            // tags.
            int childCount = 0;

            while (identXmlReader.Read())
            {
                if (identXmlReader.Name == "Ident")
                {
                    if (identXmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        if (childCount > 0)
                        {
                            --childCount;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (identXmlReader.IsStartElement() && !identXmlReader.IsEmptyElement)
                    {
                        ++childCount;
                    }
                }

                if (identXmlReader.IsStartElement() && identXmlReader.Name == "SimpleType")
                {
                    // The Type attribute is preferred. For example, <SimpleType>Int</SimpleType>
                    // has no Type attribute, so its inner text "Int" becomes the type and the
                    // reader ends up after the end tag.
                    m_SimpleType = identXmlReader["Type"];
                    // there may be a SimpleType at the beginning of Ident without root
                    if (String.IsNullOrEmpty(m_SimpleType) && identXmlReader.Value != null)
                    {
                        m_SimpleType = identXmlReader.ReadInnerXml();
                    }
                    else
                    {
                        identXmlReader.Read();
                    }

                    // The skip may stop on the outer Ident's end tag. That is checked here because
                    // the check at the top of the loop ran before the skip.
                    if (identXmlReader.NodeType == XmlNodeType.EndElement && identXmlReader.Name == "Ident")
                    {
                        if (childCount == 0)
                        {
                            break;
                        }
                        --childCount;
                    }
                }

                // Anything that is not an Access start tag is copied verbatim, including the node
                // reached after a SimpleType skip and all end tags.
                if (identXmlReader.IsStartElement() && identXmlReader.Name == "Access")
                {
                    ReadAccess(identXmlReader, xmlTextWriter);
                }
                else
                {
                    CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                }
            }

            // Closes the Ident opened above; elements that were copied open have already been
            // closed by their own copied end tags.
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes an Access element, steps to its first child and chooses a writer by that child's
        /// name. The SubClass attribute of the Access element steers the ComplexAccess, Block and
        /// Ident cases.
        /// </summary>
        private void ReadAccess(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(identXmlReader.Name);
            string subClass = identXmlReader["SubClass"];

            identXmlReader.Read();
            if (identXmlReader.IsStartElement())
            {
                switch (identXmlReader.Name)
                {
                    case "SimpleAccess":                
                    case "SimpleAccessModified":
                        WriteSimpleAccess(identXmlReader, xmlTextWriter);
                        break;

                    case "ComplexAccess":
                        WriteInterfaceAccess(subClass, identXmlReader, xmlTextWriter);
                        break;

                    case "GlobalAccess":
                        WriteGlobalAccess(identXmlReader, xmlTextWriter);
                        break;

                    case "Constant":
                    case "TagConstant":
                            WriteConstant(identXmlReader, xmlTextWriter);
                        break;

                    case "BlockInterface":
                        WriteBlockInterfaceInfo(identXmlReader, xmlTextWriter);
                        break;

                    case "Block":
                        // For a Block child, SubClass decides first and is expected to be present.
                        // Only when it names none of the three checked kinds does m_SimpleType
                        // pick FBBlock for Block_SFB, FCBlock for Block_SFC, and AufDBBlock
                        // otherwise.
                        if (subClass.Equals("FBBlock"))
                        {
                            WriteBlockFb(identXmlReader, xmlTextWriter);
                        }
                        else if (subClass.Equals("FCBlock"))
                        {
                            WriteBlockFc(identXmlReader, xmlTextWriter);
                        }
                        else if (subClass.Equals("Operand"))
                        {
                            WriteBlockAufDB(identXmlReader, xmlTextWriter);
                        }
                        else if (m_SimpleType.Equals("Block_SFB"))
                        {
                            WriteBlockFb(identXmlReader, xmlTextWriter);
                        }
                        else if (m_SimpleType.Equals("Block_SFC"))
                        {
                            WriteBlockFc(identXmlReader, xmlTextWriter);
                        }
                        else
                        {
                            WriteBlockAufDB(identXmlReader, xmlTextWriter);
                        }
                        break;

                    case "Ident":
                        // A Label subclass writes an empty Label element in place of the child
                        // Ident; any other subclass copies the child's start tag.
                        if (subClass.Equals("Label"))
                        {
                            WriteLabel(xmlTextWriter);
                        }
                        else 
                        {
                            CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                        }
                        break;

                    case "DepDBBlock":
                        WriteBlockDepDB(identXmlReader, xmlTextWriter);
                        break;

                    case "AufDBBlock":
                        WriteBlockAufDB(identXmlReader, xmlTextWriter);
                        break;

                    case "LocalAddress":
                        WriteAddressLocal(identXmlReader, xmlTextWriter);
                        break;

                    // These children keep their layout and are copied tag by tag; their contents
                    // and end tags are copied later by IdentAdjustment's loop.
                    case "MigrationInstruction":
                    case "Instruction":
                    case "WelratorStorage":
                    case "MultInstAccess":
                    case "Label":
                    case "Alarm":
                    case "Expression":
                    case "FBBlock":
                    case "FCBlock":
                    case "BlockInterfaceInfo":
                    case "CompileUnitIdent":
                    case "MfbUDT":
                        CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                        break;

                    // Any other child name aborts the conversion with an ArgumentException whose
                    // parameter name is the element name.
                    default:
                        throw new ArgumentException("IdentType is not supported", identXmlReader.Name);
                }
            }

            // Writers that stop on the Access end tag close Access here. Otherwise the end tag is
            // met later in IdentAdjustment's loop and CopyElementWithAttributes closes it there,
            // so Access is closed once either way.
            if (identXmlReader.Name == "Access" && identXmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlTextWriter.WriteEndElement();
            }
        }

        #region Accesses
        /// <summary>
        /// A byte and bit address becomes one bit offset. For example, ByteNumber 3 and BitNumber 2
        /// give 3*8+2 = 26, while the Timer and Counter ranges keep the byte number itself, 3.
        /// Without both attributes, AbsOffset is taken as it is, and any value that fails to parse
        /// becomes 0.
        /// </summary>
        private void WriteSimpleAccess(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // Write SimpleAccess
            int absOffset;
            string range = identXmlReader["Range"];

            if (!String.IsNullOrEmpty(identXmlReader["ByteNumber"]) && !String.IsNullOrEmpty(identXmlReader["BitNumber"]))
            {
                int byteNumber;
                int.TryParse(identXmlReader["ByteNumber"], out byteNumber);
                int bitNumber;
                int.TryParse(identXmlReader["BitNumber"], out bitNumber);

                // get new AbsOffset
                if ((range == "Timer") || (range == "Counter"))
                {
                    absOffset = byteNumber;
                }
                else
                {
                    absOffset = (byteNumber * 8) + bitNumber;
                }
            }
            else
            {
                int.TryParse(identXmlReader["AbsOffset"], out absOffset);
            }

            // SimpleAccessModifier takes precedence over the Modifier attribute, and "None" is
            // used when neither is set. AccessModifier defaults to "undef".
            string simpleAccessModifier = "None";
            if (!String.IsNullOrEmpty(identXmlReader["SimpleAccessModifier"]))
            {
                simpleAccessModifier = identXmlReader["SimpleAccessModifier"];
            }
            else if (!String.IsNullOrEmpty(identXmlReader["Modifier"]))
            {
                simpleAccessModifier = identXmlReader["Modifier"];
            }

            string accessModifier = "undef";
            if (!String.IsNullOrEmpty(identXmlReader["AccessModifier"]))
            {
                accessModifier = identXmlReader["AccessModifier"];
            }

            // Local and TsL ranges become an InterfaceAccess typed from Type or m_SimpleType, SDB
            // becomes an AufDBBlock, and every other range stays a SimpleAccess with the computed
            // offset. Range is expected to be present for these Equals calls.
            if (range.Equals("Local") || range.Equals("TsL"))
            {
                xmlTextWriter.WriteStartElement("InterfaceAccess");
                xmlTextWriter.WriteAttributeString("AbsOffset", absOffset.ToString(CultureInfo.InvariantCulture));
                xmlTextWriter.WriteAttributeString("AccessModifier", accessModifier);
                string simpleType = identXmlReader["Type"];
                if (String.IsNullOrEmpty(simpleType))
                {
                    simpleType = m_SimpleType;
                }
                xmlTextWriter.WriteAttributeString("Type", simpleType);
                xmlTextWriter.WriteEndElement();
            }
            else if (range.Equals("SDB"))
            {
                WriteBlockAufDB(identXmlReader, xmlTextWriter);
            }
            else
            {
                xmlTextWriter.WriteStartElement("SimpleAccess");
                xmlTextWriter.WriteAttributeString("Type", identXmlReader["Type"]);
                xmlTextWriter.WriteAttributeString("Range", range);
                xmlTextWriter.WriteAttributeString("AbsOffset", absOffset.ToString(CultureInfo.InvariantCulture));
                xmlTextWriter.WriteAttributeString("AccessModifier", accessModifier);
                xmlTextWriter.WriteAttributeString("SimpleAccessModifier", simpleAccessModifier);
                xmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Builds a GlobalAccess in which an optional Name becomes a Block_DB AccessObject and any
        /// nested structure becomes further AccessObjects.
        /// </summary>
        private void WriteGlobalAccess(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            string dbName = string.Empty;
            if (!String.IsNullOrEmpty(identXmlReader["Name"]))
            {
                dbName = identXmlReader["Name"];
            }

            // -1 stands for a missing DbNumber; a DbNumber that is present but unparsable becomes
            // 0 through TryParse.
            int dbNumber = -1;
            if (!String.IsNullOrEmpty(identXmlReader["DbNumber"]))
            {
                int.TryParse(identXmlReader["DbNumber"], out dbNumber);
            }

            // Same bit-offset rule as WriteSimpleAccess, without the Timer and Counter exception:
            // byte 10, bit 7 gives 87. AbsOffset is the fallback and 0 the default.
            int absOffset = 0;
            if (!String.IsNullOrEmpty(identXmlReader["ByteNumber"]) && !String.IsNullOrEmpty(identXmlReader["BitNumber"]))
            {
                int byteNumber;
                int.TryParse(identXmlReader["ByteNumber"], out byteNumber);
                int bitNumber;
                int.TryParse(identXmlReader["BitNumber"], out bitNumber);
                // get new AbsOffset
                absOffset = (byteNumber * 8) + bitNumber;
            }
            else if (!String.IsNullOrEmpty(identXmlReader["AbsOffset"]))
            {
                int.TryParse(identXmlReader["AbsOffset"], out absOffset);
            }

            string accessModifier = "undef";
            if (!String.IsNullOrEmpty(identXmlReader["AccessModifier"]))
            {
                accessModifier = identXmlReader["AccessModifier"];
            }
            
            xmlTextWriter.WriteStartElement("GlobalAccess");
            xmlTextWriter.WriteAttributeString("DbNumber", dbNumber.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString("AbsOffset", absOffset.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString("AccessModifier", accessModifier);

            // One node is read before any child is written, because attributes can only be added
            // while the start tag is open. If that node already closes GlobalAccess, or closes
            // Access when GlobalAccess was empty, the Type from m_SimpleType has to be added now.
            identXmlReader.Read();
            bool noNestedObject = (identXmlReader.Name == "GlobalAccess" && identXmlReader.NodeType == XmlNodeType.EndElement) || 
                (identXmlReader.Name == "Access" && identXmlReader.NodeType == XmlNodeType.EndElement);
            if (noNestedObject)
            {
                xmlTextWriter.WriteAttributeString("Type", m_SimpleType);
            }

            if (!String.IsNullOrEmpty(dbName))
            {
                xmlTextWriter.WriteStartElement("AccessObject");
                xmlTextWriter.WriteAttributeString("Name", XmlConvert.Instance.EncodeName(dbName));
                xmlTextWriter.WriteAttributeString("Type", "Block_DB");
                xmlTextWriter.WriteEndElement();
            }

            // Otherwise the reader is on the first nested element, which WriteAccessObject turns
            // into the AccessObject chain that follows the DB one.
            if (!noNestedObject)
            {
                WriteAccessObject(String.Empty, identXmlReader, xmlTextWriter);
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes an InterfaceAccess with a fixed AbsOffset of 0 and AccessModifier "undef". The
        /// three parameter-like subclasses turn the current element into AccessObjects,
        /// GlobalAccess first adds a Block_DB AccessObject, and other subclasses write nothing
        /// inside.
        /// </summary>
        private void WriteInterfaceAccess(string subClass, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("InterfaceAccess");
            xmlTextWriter.WriteAttributeString("AbsOffset", "0");
            xmlTextWriter.WriteAttributeString("AccessModifier", "undef");

            if ("FBParaStatAccess" == subClass || "FCParaAccess" == subClass || "ComplexAccess" == subClass)
            {
                WriteAccessObject(String.Empty, identXmlReader, xmlTextWriter);
            }
            else if ("GlobalAccess" == subClass)
            {
                xmlTextWriter.WriteStartElement("AccessObject");
                xmlTextWriter.WriteAttributeString("Name", XmlConvert.Instance.EncodeName(identXmlReader["Name"]));
                xmlTextWriter.WriteAttributeString("Type", "Block_DB");
                xmlTextWriter.WriteEndElement();

                // one level down to get type attribute
                string dataType = identXmlReader["Type"];
                identXmlReader.Read();
                if (identXmlReader.IsStartElement())
                {
                    WriteAccessObject(dataType, identXmlReader, xmlTextWriter);
                }
            }

            xmlTextWriter.WriteEndElement();

            // Skips forward, starting with the current node, to a node named like the subclass or
            // to the Access end tag; landing on the latter lets ReadAccess close Access.
            do
            {
                if (identXmlReader.Name == subClass || (identXmlReader.Name == "Access" && identXmlReader.NodeType == XmlNodeType.EndElement))
                {
                    break;
                }
            }
            while (identXmlReader.Read());
        }

        /// <summary>
        /// Called while an AccessObject start tag is open and the reader is on Index. Writes the
        /// Array type attributes and one constant Ident child per index, then closes that
        /// AccessObject.
        /// </summary>
        private void WriteArrayIdent(string objectType, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            identXmlReader.Read(); //Index

            // The Index text holds the indices separated by spaces; empty pieces from repeated
            // spaces are skipped below.
            string[] indices = identXmlReader.Value.Split(new char[] { ' ' });
            // Steps over a fixed number of nodes. ComplexAccess is checked at two positions, and
            // finding it marks an array of structs whose element is written after the array.
            identXmlReader.Read(); //Range dim
            identXmlReader.Read(); //Access
            bool structArray = false;
            if (identXmlReader.IsStartElement() && identXmlReader.Name == "ComplexAccess")
            {
                structArray = true;
                objectType = "Struct";
            }
            else
            {
                identXmlReader.Read();
            }

            if (identXmlReader.IsStartElement() && identXmlReader.Name == "ComplexAccess")
            {
                structArray = true;
                objectType = "Struct";
            }


            xmlTextWriter.WriteAttributeString("Type", "Array");
            xmlTextWriter.WriteAttributeString("ArrayType", objectType);

            // Each index becomes a Constant Ident whose Value is the index's bytes in
            // little-endian hex: 10 formats as "000000000000000A", and reversing its byte pairs
            // gives "0A00000000000000". An unparsable index becomes 0.
            foreach (string indexString in indices)
            {
                if (!string.IsNullOrEmpty(indexString))
                {
                    int index;
                    int.TryParse(indexString, out index);
                    string indexHex = index.ToString("X16");
                    StringBuilder sb = new StringBuilder();
                    for (int i = indexHex.Length - 2; i >= 0; i = i - 2)
                    {
                        sb.Append(indexHex.Substring(i, 2));
                    }

                    xmlTextWriter.WriteStartElement("Ident");
                    xmlTextWriter.WriteAttributeString("Name", index.ToString(CultureInfo.InvariantCulture));
                    xmlTextWriter.WriteAttributeString("Scope", OperandScope.Constant.ToString());
                    xmlTextWriter.WriteAttributeString("RefId", "0");
                    xmlTextWriter.WriteStartElement("Access");
                    xmlTextWriter.WriteStartElement(OperandScope.Constant.ToString());
                    xmlTextWriter.WriteAttributeString("Type", "Int");
                    xmlTextWriter.WriteAttributeString("Format", "Dec_signed");
                    xmlTextWriter.WriteAttributeString("Value", sb.ToString());
                    xmlTextWriter.WriteAttributeString("FormatFlags", "No_flag");
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndElement();
                    xmlTextWriter.WriteEndElement();
                }
            }

            // Closes the AccessObject that WriteAccessObject opened before calling here.
            xmlTextWriter.WriteEndElement();

            // For a struct array, the ComplexAccess element follows as its own AccessObject, typed
            // with m_SimpleType.
            if(structArray)
            {
                this.WriteAccessObject(m_SimpleType, identXmlReader, xmlTextWriter);
            }
        }

        /// <summary>
        /// Opens an AccessObject for the current element, reads one node, and then sets its Type:
        /// Array for an Index, Struct for a ComplexAccess, and the resolved type otherwise.
        /// </summary>
        private void WriteAccessObject(string dataType, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            string name = identXmlReader["Name"];

            // Type resolution: the element's Type, else m_SimpleType, with a non-empty dataType
            // overriding both.
            string type = identXmlReader["Type"];
            if (string.IsNullOrEmpty(type))
                type = m_SimpleType;

            if (!string.IsNullOrEmpty(dataType))
                type = dataType;

            xmlTextWriter.WriteStartElement("AccessObject");
            xmlTextWriter.WriteAttributeString("Name", XmlConvert.Instance.EncodeName(name));
            identXmlReader.Read();

            if (identXmlReader.IsStartElement() && identXmlReader.Name == "Index")
            {
                WriteArrayIdent(type, identXmlReader, xmlTextWriter);
            }
            else if (identXmlReader.IsStartElement() && identXmlReader.Name == "ComplexAccess")
            {
                // A nested ComplexAccess is written not as a child but as the next sibling
                // AccessObject, so a path a.b yields two AccessObjects in a row. The resolved type
                // is passed on and overrides the inner element's own Type.
                xmlTextWriter.WriteAttributeString("Type", "Struct");
                xmlTextWriter.WriteEndElement();
                WriteAccessObject(type, identXmlReader, xmlTextWriter);
            }
            else
            {
                xmlTextWriter.WriteAttributeString("Type", type);
                xmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a Constant element. Type falls back to m_SimpleType, and how the Value is
        /// rewritten depends on the type.
        /// </summary>
        private void WriteConstant(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(OperandScope.Constant.ToString());

            string type = identXmlReader["Type"];
            if (String.IsNullOrEmpty(type))
            {
                type = m_SimpleType;
            }

            string format = identXmlReader["Format"];
            string value = String.Empty;

            // For String (except Char_sequence) and WString, the Value attribute holds BinHex. Up
            // to 254 bytes are decoded, the first two are dropped, and the rest is read as UTF-8
            // with trailing NULs trimmed and put in quotes; for example, "0000414243" gives bytes
            // 00 00 41 42 43 and the value 'ABC'.
            if ((type == "String" && format != "Char_sequence") || type == "WString")
            {
                identXmlReader.MoveToAttribute("Value");
                Byte[] valueBinHex = new Byte[254];
                int byteCount = identXmlReader.ReadContentAsBinHex(valueBinHex, 0, 254);
                value = "'" + System.Text.Encoding.UTF8.GetString(valueBinHex, 2, byteCount - 2).TrimEnd('\0') + "'";
            }
            else if ((type == "String" && format == "Char_sequence") ||
                (type == "Char" || type == "WChar"))
            {
                // next Check if direct Access an Operand with Type String/WString
                if (identXmlReader["Name"] != null && (identXmlReader["Name"]).Contains("$"))
                {
                    // A Name containing '$' is taken as the constant text itself, and the constant
                    // becomes type String with format String.
                    type = "String";
                    format = "String";
                    value = identXmlReader["Name"];
                }
                else
                {
                    // Otherwise a single BinHex byte is decoded. A zero byte leaves the value
                    // empty, and any other byte becomes a one-character quoted string.
                    identXmlReader.MoveToAttribute("Value");
                    Byte[] valueBinHex = new Byte[1];
                    identXmlReader.ReadContentAsBinHex(valueBinHex, 0, 1);

                    if (valueBinHex[0] != 0)
                    {
                        value = "'" + System.Text.Encoding.UTF8.GetString(valueBinHex) + "'";
                    }
                }
            }
            else
            {
                // All other types keep the Value attribute text unchanged.
                value = identXmlReader["Value"];
            }

            xmlTextWriter.WriteAttributeString("Type", type);
            xmlTextWriter.WriteAttributeString("Format", format);
            xmlTextWriter.WriteAttributeString("Value", value);
            string formatFlags = identXmlReader["FormatFlags"];
            if (String.IsNullOrEmpty(formatFlags))
            {
                formatFlags = "No_flag";
            }
            xmlTextWriter.WriteAttributeString("FormatFlags", formatFlags);
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Rewrites a BlockInterface as a BlockInterfaceInfo that holds the parameters first and
        /// then a Global Ident describing the called block.
        /// </summary>
        private void WriteBlockInterfaceInfo(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // ParamModificationTS
            string paramTS = m_DateTimeMin;
            // ParamModificationTS holds a FILETIME tick count and is converted to a UTC XML
            // timestamp; an unparsable value becomes 0, the FILETIME epoch.
            if (!String.IsNullOrEmpty(identXmlReader["ParamModificationTS"]))
            {
                long paramTSlong;
                long.TryParse(identXmlReader["ParamModificationTS"], out paramTSlong);
                paramTS = System.Xml.XmlConvert.ToString(DateTime.FromFileTimeUtc(paramTSlong), XmlDateTimeSerializationMode.Utc);
            }

            xmlTextWriter.WriteStartElement("BlockInterfaceInfo");
            xmlTextWriter.WriteAttributeString("ParameterModifiedTS", paramTS);
            xmlTextWriter.WriteAttributeString("StructureModifiedTS", m_DateTimeMin);

            // BlockInterface is inside an FunctionCall -> Create Ident with Global Ident inside BlockInterfaceInfo
            string refName = identXmlReader["RefName"];
            string refNumber = identXmlReader["Number"];

            // The callee type comes from CalleeType, then Range, then defaults to "FB".
            string refType = "FB";
            if (!String.IsNullOrEmpty(identXmlReader["CalleeType"]))
            {
                refType = identXmlReader["CalleeType"];
            }
            else if (!String.IsNullOrEmpty(identXmlReader["Range"]))
            {
                refType = identXmlReader["Range"];
            }

            string versionId = string.Empty;
            if (null != identXmlReader["VersionId"])
            {
                versionId = identXmlReader["VersionId"];
            }

            string migrationOrigPartName = string.Empty;
            if (null != identXmlReader["MigrationOrigPartName"])
            {
                migrationOrigPartName = identXmlReader["MigrationOrigPartName"];
            }

            // read Parameters
            string typeRefId = identXmlReader["TypeOperandRefId"];
            // Copies consecutive Parameter start elements. The first other node stops the loop,
            // and the reader stays on it for ReadAccess's Access end check.
            while (identXmlReader.Read())
            {
                if (!identXmlReader.IsStartElement() || identXmlReader.Name != "Parameter")
                {
                    break;
                }
                WriteParameterInfo(identXmlReader, xmlTextWriter);
            }

            xmlTextWriter.WriteStartElement("Ident");
            xmlTextWriter.WriteAttributeString("Name", refName);
            xmlTextWriter.WriteAttributeString("Scope", OperandScope.Global.ToString());
            xmlTextWriter.WriteAttributeString("RefId", typeRefId);
            xmlTextWriter.WriteStartElement("Access");
            // A non-empty VersionId makes the block a MigrationInstruction and keeps refType as
            // read. Otherwise Block_FC maps to FC, FC and SFC stay FCBlocks, SFB stays an FBBlock,
            // and anything else becomes FB.
            if (!string.IsNullOrEmpty(versionId))
            {
                xmlTextWriter.WriteStartElement("MigrationInstruction");
            }
            else if (refType.Equals("Block_FC"))
            {
                xmlTextWriter.WriteStartElement("FCBlock");
                refType = "FC";
            }
            else if (refType.Equals("FC") || refType.Equals("SFC"))
            {
                xmlTextWriter.WriteStartElement("FCBlock");
            }
            else if (refType.Equals("SFB"))
            {
                xmlTextWriter.WriteStartElement("FBBlock");
            }
            else
            {
               xmlTextWriter.WriteStartElement("FBBlock");
               refType = "FB";
            }
            
            xmlTextWriter.WriteAttributeString("BlockNumber", refNumber);
            xmlTextWriter.WriteAttributeString("BlockType", refType);
            // MigrationOrigPartName is written only together with a VersionId.
            if (!string.IsNullOrEmpty(versionId))
            {
                xmlTextWriter.WriteAttributeString("VersionId", versionId);
                if (!string.IsNullOrEmpty(migrationOrigPartName))
                {
                    xmlTextWriter.WriteAttributeString("MigrationOrigPartName", migrationOrigPartName);
                }
            }
            xmlTextWriter.WriteAttributeString("StructureModifiedTS", m_DateTimeMin);
            xmlTextWriter.WriteAttributeString("ParameterModifiedTS", paramTS);
            // Only FB and SFB blocks get an InterfaceModifiedTS.
            if (refType == "FB" || refType == "SFB")
            {
                xmlTextWriter.WriteAttributeString("InterfaceModifiedTS", m_DateTimeMin);
            }
            // Closes the block element, Access, Ident and BlockInterfaceInfo, in that order.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Only Name, Section and Type are carried over; Area and InterfaceFlags get fixed values.
        /// </summary>
        private void WriteParameterInfo(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("Parameter");
            xmlTextWriter.WriteAttributeString("Name", XmlConvert.Instance.EncodeName(identXmlReader["Name"]));
            xmlTextWriter.WriteAttributeString("Section", identXmlReader["Section"]);
            xmlTextWriter.WriteAttributeString("Area", "undef");
            xmlTextWriter.WriteAttributeString("Type", identXmlReader["Type"]);
            xmlTextWriter.WriteAttributeString("InterfaceFlags", "None");
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// The four block writers share WriteBlockBase and differ only in timestamps: FB gets the
        /// parameter and interface timestamps, FC only the parameter one, and the two DB kinds only
        /// the interface one.
        /// </summary>
        private void WriteBlockFb(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("FBBlock");
            WriteBlockBase(identXmlReader, xmlTextWriter);
            xmlTextWriter.WriteAttributeString("ParameterModifiedTS", m_DateTimeMin);
            xmlTextWriter.WriteAttributeString("InterfaceModifiedTS", m_DateTimeMin);
            xmlTextWriter.WriteEndElement();
        }

        private void WriteBlockFc(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("FCBlock");
            WriteBlockBase(identXmlReader, xmlTextWriter);
            xmlTextWriter.WriteAttributeString("ParameterModifiedTS", m_DateTimeMin);
            xmlTextWriter.WriteEndElement();
        }

        private void WriteBlockAufDB(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("AufDBBlock");
            WriteBlockBase(identXmlReader, xmlTextWriter);
            xmlTextWriter.WriteAttributeString("InterfaceModifiedTS", m_DateTimeMin);
            xmlTextWriter.WriteEndElement();
        }

        private void WriteBlockDepDB(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("DepDBBlock");
            WriteBlockBase(identXmlReader, xmlTextWriter);
            xmlTextWriter.WriteAttributeString("InterfaceModifiedTS", m_DateTimeMin);
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes BlockNumber, BlockType and StructureModifiedTS. It must run while the block start
        /// tag is still open, since it writes only attributes.
        /// </summary>
        private void WriteBlockBase(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // GetBlockNumber
            string number = identXmlReader["Number"];
            if (string.IsNullOrEmpty(number))
            {
                // DB_Parameter or SFC28
                number = identXmlReader["BlockNumber"];
            }
            xmlTextWriter.WriteAttributeString("BlockNumber", number);

            // GetBlockType
            string range = string.Empty;
            // The block type comes from Type, then Range, then BlockType.
            if (!String.IsNullOrEmpty(identXmlReader["Type"]))
            {
                range = identXmlReader["Type"];
            }
            else if (!String.IsNullOrEmpty(identXmlReader["Range"]))
            {
                range = identXmlReader["Range"];
            }
            else if (!String.IsNullOrEmpty(identXmlReader["BlockType"]))  // DB_Parameter
            {
                range = identXmlReader["BlockType"];
            }

            // Block_FB and Block_FC lose their prefix, Block_DB, Data and Xdata become
            // BlockClass.DB, and DB, FC and FB pass through unchanged.
            switch (range)
            {
                case "Block_FB":
                    range = "FB";
                    break;

                case "Block_FC":
                    range = "FC";
                    break;

                case "Block_DB":
                case "Data":
                case "Xdata":
                    range = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB.ToString();
                    break;

                case "DB":
                    break;

                case "FC":
                    break;

                case "FB":
                    break;

                // Other names are matched case-insensitively against BlockClass. An empty or
                // unknown name leaves the enum's default value, and that value's name is written.
                default:
                    Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass;
                    System.Enum.TryParse<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass>(range, true, out blockClass);
                    range = blockClass.ToString();
                    break;
            }
            xmlTextWriter.WriteAttributeString("BlockType", range);
            xmlTextWriter.WriteAttributeString("StructureModifiedTS", m_DateTimeMin);
        }

        /// <summary>
        /// Reads nothing from the input and writes an empty Label element.
        /// </summary>
        private void WriteLabel(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("Label");
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Wraps a local address in Address, Ident and Access elements. The Name attribute serves
        /// as the Ident's name and, through WriteInterfaceAccess, as the first AccessObject's name.
        /// </summary>
        private void WriteAddressLocal(XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("Address");
            xmlTextWriter.WriteStartElement("Ident");
            xmlTextWriter.WriteAttributeString("Name", identXmlReader["Name"]);
            xmlTextWriter.WriteAttributeString("Scope", OperandScope.Local.ToString());
            xmlTextWriter.WriteAttributeString("RefId", "0");
            xmlTextWriter.WriteAttributeString("Version", IdentXmlVersionMajor.ToString() + "." + IdentXmlVersionMinor.ToString());
            xmlTextWriter.WriteStartElement("Access");
            // FBParaStatAccess makes WriteInterfaceAccess turn the current element into
            // AccessObjects and then skip to the Access end tag or to a node of that name.
            WriteInterfaceAccess("FBParaStatAccess", identXmlReader, xmlTextWriter);
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }
        #endregion

        #endregion
    }
}
