/*
 * Rewrites ident XML into another layout in one streaming pass. Convert encodes the input string
 * into a UTF-8 memory stream, runs ProcessXml, and returns the indented result as a string.
 * ProcessXml copies each node through CopyElementWithAttributes, except Ident start tags, which go
 * to the virtual IdentAdjustment. Derived converters override IdentAdjustment, ReadAccess and
 * WriteFailsafeAttribute, and can use IdentAdjustmentWithNewVersion and ReadIdentAccessPart to
 * rebuild each Ident. ReadIdentAccessPart walks an Ident's children and counts nested Idents so
 * that it stops at the outer end tag.
 */
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Converter for converting Idents with different XML versions
    /// </summary>
    internal class IdentXmlConverter
    {
        internal const string FailSafeXmlString = "FailSafe";
        #region Convert to new Version
        internal string Convert(string inputXml)
        {
            // The input string is encoded as UTF-8 and the stream is rewound, so the XmlReader
            // parses it from the start.
            MemoryStream xmlMemoryStreamInput = new MemoryStream();
            MemoryStream xmlMemoryStreamOutput = new MemoryStream();
            StreamWriter xmlStreamWriter = new StreamWriter(xmlMemoryStreamInput, Encoding.UTF8);
            xmlStreamWriter.Write(inputXml);
            xmlStreamWriter.Flush();
            xmlMemoryStreamInput.Position = 0;

            // Comments and whitespace-only nodes are dropped and never reach
            // CopyElementWithAttributes; the output's indentation comes from the writer's Indented
            // formatting instead.
            XmlReaderSettings readerSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;

            XmlReader xmlReader = XmlReader.Create(xmlMemoryStreamInput, readerSettings);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(xmlMemoryStreamOutput, Encoding.UTF8);
            xmlTextWriter.Formatting = Formatting.Indented;

            ProcessXml(xmlReader, xmlTextWriter);

            xmlStreamWriter.Close();
            xmlReader.Close();
            // The writer buffers its output. It must be flushed before the stream is rewound, or
            // ReadToEnd would miss the end of the document.
            xmlTextWriter.Flush();

            xmlMemoryStreamOutput.Position = 0;
            StreamReader xmlStreamReader = new StreamReader(xmlMemoryStreamOutput);
            string outputXml = xmlStreamReader.ReadToEnd();

            xmlStreamReader.Close();
            // Closing the XmlTextWriter also closes its underlying stream, so it comes only after
            // the output has been read.
            xmlTextWriter.Close();

            return outputXml;
        }

        internal void ProcessXml(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            // IdentAdjustment consumes the whole Ident subtree with ReadOuterXml and leaves the
            // reader on the node after it; a following Ident is adjusted in turn, and any other
            // node is then copied in the same pass, so it must not be skipped.
            IXmlLineInfo lineInfo = xmlReader as IXmlLineInfo;
            while (xmlReader.Read())
            {
                while (xmlReader.IsStartElement() &&
                    xmlReader.Name == "Ident")
                {
                    // The reader's position is recorded before the adjustment so the loop can tell
                    // whether it moved. The base IdentAdjustment reads nothing, and without this
                    // check a reader left on the same Ident start tag would be adjusted forever.
                    int line = lineInfo != null ? lineInfo.LineNumber : 0;
                    int position = lineInfo != null ? lineInfo.LinePosition : 0;
                    IdentAdjustment(xmlReader, xmlTextWriter);
                    // Without line info, progress can't be measured, so only one Ident is adjusted
                    // per outer iteration and the current node is copied below.
                    if (lineInfo == null || (lineInfo.LineNumber == line && lineInfo.LinePosition == position))
                    {
                        break;
                    }
                }

                // At this point the reader is either on a non-Ident node or, after an adjustment,
                // on the node that follows the Ident; both are copied before the next Read.
                CopyElementWithAttributes(xmlReader, xmlTextWriter);
            }
        }
        /// <summary>
        /// The default does nothing and leaves the reader where it is; ProcessXml sees the
        /// unchanged position and falls through to copying.
        /// </summary>
        internal virtual void IdentAdjustment(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
        }

        /// <summary>
        /// Reads the whole Ident into a separate reader so parsing stops at its end tag, writes a
        /// new Ident header with the given version, and hands the children to ReadIdentAccessPart.
        /// </summary>
        protected void IdentAdjustmentWithNewVersion(XmlReader xmlReader, XmlTextWriter xmlTextWriter, string versionString)
        {
            // ReadOuterXml advances the main reader past the Ident end tag, which is the movement
            // that ProcessXml's progress check detects.
            XmlReader identXmlReader = XmlReader.Create(new StringReader(xmlReader.ReadOuterXml()));
            identXmlReader.Read();

            xmlTextWriter.WriteStartElement("Ident");

            string name = identXmlReader["Name"];
            xmlTextWriter.WriteAttributeString("Name", name);
            string scope = identXmlReader["Scope"];
            xmlTextWriter.WriteAttributeString("Scope", scope);
            xmlTextWriter.WriteAttributeString("RefId", identXmlReader["RefId"]);
            xmlTextWriter.WriteAttributeString("Version", versionString);
            WriteFailsafeAttribute(xmlTextWriter, identXmlReader);

            // Scope must name an OperandScope member: an unknown value makes Enum.Parse throw, and
            // a missing attribute throws for the null argument.
            OperandScope operandScope = (OperandScope)System.Enum.Parse(typeof(OperandScope), scope);
            ReadIdentAccessPart(operandScope, name, identXmlReader, xmlTextWriter);

            identXmlReader.Close();
            xmlTextWriter.WriteEndElement();

            return;
        }

        /// <summary>
        /// This hook runs while the Ident start tag is still open, so an override can still add
        /// attributes; once ReadIdentAccessPart writes child elements, that is no longer possible.
        /// </summary>
        protected virtual void WriteFailsafeAttribute(XmlTextWriter xmlTextWriter, XmlReader identXmlReader)
        {

        }

        internal void CopyElementWithAttributes(XmlReader xmlReader, XmlTextWriter xmlTextWriter)
        {
            // A start element is written with all its attributes. A non-empty element stays open
            // until its EndElement node is copied in a later call, which keeps start and end tags
            // balanced across calls.
            if (xmlReader.IsStartElement())
            {
                string elementName = xmlReader.Name;
                bool isEmptyElement = xmlReader.IsEmptyElement;

                xmlTextWriter.WriteStartElement(elementName);

                if (xmlReader.HasAttributes)
                {
                    while (xmlReader.MoveToNextAttribute())
                    {
                        xmlTextWriter.WriteAttributeString(xmlReader.Name, xmlReader.Value);
                    }
                }

                if (isEmptyElement)
                {
                    xmlTextWriter.WriteEndElement();
                }
            }
            else
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    xmlTextWriter.WriteEndElement();
                }
                else
                {
                    // Any other node type is written as escaped text taken from its Value.
                    xmlTextWriter.WriteString(xmlReader.Value);
                }
            }
        }

        internal void ReadIdentAccessPart(OperandScope scope, string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
            // Depth of nested non-empty Ident elements. An Ident end tag at depth 0 belongs to the
            // Ident being read and ends the loop; in <Ident><Ident>..</Ident></Ident>, the inner
            // end tag lowers the depth from 1 to 0 and the outer one stops the loop.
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

                // SimpleType is consumed, not copied. Without a Type attribute its inner content
                // is read up to and past the end tag; otherwise the reader steps forward one node.
                if (identXmlReader.IsStartElement() &&
                    identXmlReader.Name == "SimpleType")
                {
                    // there may be a SimpleType at the beginning of Ident without root
                    string typeAttribute = identXmlReader["Type"];
                    if (string.IsNullOrEmpty(typeAttribute) && identXmlReader.Value != null)
                    {
                        identXmlReader.ReadInnerXml();
                    }
                    else
                    {
                        identXmlReader.Read();
                    }

                    // Skipping SimpleType can leave the reader on the closing Ident tag. It must
                    // be handled here because the loop's own check ran before the skip.
                    if (identXmlReader.NodeType == XmlNodeType.EndElement && identXmlReader.Name == "Ident")
                    {
                        if (childCount == 0)
                        {
                            break;
                        }
                        --childCount;
                    }
                }

                // The node reached after a SimpleType skip is handled in this same iteration.
                if (identXmlReader.IsStartElement() && identXmlReader.Name == "Access")
                {
                    ReadAccess(scope, name, identXmlReader, xmlTextWriter);
                }
                else
                {
                    CopyElementWithAttributes(identXmlReader, xmlTextWriter);
                }
            }
        }

        /// <summary>
        /// Per-version hook for the Access subtree, called with the reader on the Access start tag.
        /// </summary>
        internal virtual void ReadAccess(OperandScope scope, string name, XmlReader identXmlReader, XmlTextWriter xmlTextWriter)
        {
        }

        #endregion
    }
}
