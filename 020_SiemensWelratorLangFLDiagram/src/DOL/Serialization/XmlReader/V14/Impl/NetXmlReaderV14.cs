/*
 * Reads a FlgNet element and passes its child elements to per-element readers, then flushes them
 * all into the net serializer. Read checks the FlgNet attributes (version, language, namespace and
 * ids), then loops over AbsoluteReference, Labels, Parts and Wires sections. Each section method
 * creates one reader per child element and registers a new object with m_NetSerializer. It then
 * stores the reader in a list and calls its Read. Flush copies the net data and then flushes the
 * stored readers list by list. Every method shares one XmlReader position, so each one must leave
 * it just past what it consumed.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
    /// <summary>
    /// Nothing is reset between calls to Read, and the reader lists only grow, so one instance
    /// serves one FlgNet element followed by one Flush.
    /// </summary>
    internal class NetXmlReaderV14 : ReaderBaseV14, IFlushDataV14
    {
        /// <summary>
        /// Collects Language, Routed, RefId, UId and the AbsoluteReference Name. They are written
        /// to the serializer only in Flush.
        /// </summary>
        private NetDataV14 m_NetData;
        private IExchangeNetV14 m_NetSerializer;
        /// <summary>
        /// Holds the Part, CRef and LRef readers together in document order. ORef elements inside
        /// Parts go to m_References instead.
        /// </summary>
        private IList<PartXmlReaderV14> m_Parts = new List<PartXmlReaderV14>();
        private IList<ReferenceXmlReaderV14> m_References = new List<ReferenceXmlReaderV14>();
        /// <summary>
        /// Holds the readers for ORef/OREF elements in the Labels section. They are kept apart from
        /// the ORef readers found in Parts.
        /// </summary>
        private IList<ReferenceXmlReaderV14> m_Labels = new List<ReferenceXmlReaderV14>();
        private IList<WireXmlReaderV14> m_Wires = new List<WireXmlReaderV14>();

        /// <summary>
        /// Throws ArgumentNullException for a null serializer. The dependency is forwarded to the
        /// base.
        /// </summary>
        public NetXmlReaderV14(IDependencyXmlReaderV14 dependency, IExchangeNetV14 netSerializer)
            :base(dependency)
        {
            if (netSerializer == null)
            {
                throw new ArgumentNullException("netSerializer");
            }
            this.m_NetSerializer = netSerializer;
            Init();
        }

        private void Init()
        {
            m_NetData = new NetDataV14();
        }

        /// <summary>
        /// Visits every FlgNet attribute, and unknown names are logged. The namespace check after
        /// the loop runs even when an attribute already failed. After the loop the reader moves
        /// back to the element whatever the result, and a failed move also fails the read.
        /// </summary>
        private bool ReadAttributes()
        {
            bool isOk = true;
            
            string xmlns = null;
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    string attributeValue = XmlReader.Value;
                    switch (attributeName)
                    {
                        case "Version":

                            // Version.TryParse needs two to four numeric parts. When it fails,
                            // value is null and isOk is false, so the comparison below, which is
                            // guarded by isOk, never receives null.
                            if (!Version.TryParse(attributeValue, out var value))
                            {
                                isOk = false;
                                LogNetError(ErrorKind.UnhandledValue, "FlgNet", attributeName);
                            }

                            // This is also skipped when an earlier attribute already failed, so
                            // the version is then neither compared nor logged.
                            if (isOk && !CompareVersionButIgnoreReversionNumber(value))
                            {
                                isOk = false;
                                LogNetError(ErrorKind.UnhandledValue, "FlgNet", attributeName);
                            }
                            break;
                        case "Lang":
                            
                            // Enum.TryParse is called with ignoreCase true, so the letter case of
                            // Lang does not matter. An unsupported language throws NetException
                            // instead of returning false, which stops reading. The support check
                            // is skipped once isOk is false.
                            isOk &= Enum.TryParse(attributeValue, true, out ProgrammingLanguage codeLanguage);

                            if (isOk && !SupportedLanguagesHelper.IsLanguageSupportedByFldNet(codeLanguage))
                            {
                                string sErrorMsg = string.Format("Found not supported language in FLD xml. Found language: {0}", codeLanguage.ToString());
                                throw new NetException(sErrorMsg);
                            }

                            // The value is stored even after a failed parse, and it is then the
                            // enum's default value.
                            m_NetData.Language = codeLanguage;
                            
                            break;
                        case "Routed":
                            {
                                bool result;
                                // Routed="True" stores true. Routed="1" fails, stores false and
                                // makes isOk false.
                                isOk &= bool.TryParse(attributeValue, out result);
                                m_NetData.Routed = result;
                            }
                            break;
                      
                        case "RefId":
                            {
                                int result;
                                // A value that does not parse stores 0 and fails the read.
                                // RefId="5" stores 5.
                                isOk &= int.TryParse(attributeValue, out result);
                                m_NetData.RefId = result;
                            }
                            break;
                      
                        case "UId":
                            {
                                int result;
                                // UId follows the same rule: "9" stores 9, while "a" stores 0 and
                                // makes isOk false.
                                isOk &= int.TryParse(attributeValue, out result);
                                m_NetData.UId = result;
                            }
                            break;
                        //namespace check
                        case "xmlns":
                            {
                                // The value is only recorded here and is checked after the loop,
                                // so the position of xmlns among the attributes does not matter.
                                xmlns = attributeValue;
                            }
                            break;
                        default:
                            {
                                isOk = false;
                                LogNetError(ErrorKind.NotExpectedXMLAttribute, "FlgNet", attributeName);
                            }
                            break;
                    }
                } while (XmlReader.MoveToNextAttribute());
            }

            //check if we found namespace node
            if (!string.Equals(xmlns, Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14.Values.XmlNamespace)) {
                // Reached when the xmlns value, or null if the attribute was absent, differs from
                // the expected V14 namespace.
                isOk = false;
                LogNetError(ErrorKind.UnhandledValue, "FlgNet", "xmlns");
            }

            if (XmlReader.NodeType == System.Xml.XmlNodeType.Attribute)
            {
                isOk &= XmlReader.MoveToElement();
            }
            return isOk;
        }

        /// <summary>
        /// Compares Major, Minor and Build and ignores Revision. For example, "a.b.c.7" and
        /// "a.b.c.0" are both accepted when a.b.c matches. A two-part string such as "1.2" has
        /// Build -1, so it matches only when the expected Build is also -1.
        /// </summary>
        private static bool CompareVersionButIgnoreReversionNumber(Version version)
        {
            if (version.Major != XmlStrings.XmlStringsV14.Values.Version_V14.Major)
                return false;
            if (version.Minor != XmlStrings.XmlStringsV14.Values.Version_V14.Minor)
                return false;
            if (version.Build != XmlStrings.XmlStringsV14.Values.Version_V14.Build)
                return false;

            return true;
        }

        /// <summary>
        /// Both "ORef" and "OREF" are accepted as label elements. Any other child is logged, and
        /// reading stops there, leaving the end tag unread.
        /// </summary>
        private bool ReadLabels()
        {
            bool isOk = true;

            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.ReadAndMoveToContent();
                // This loop stops on the first failure and then leaves the end tag unread.
                while (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    if (nodeName == "ORef" || nodeName == "OREF")
                    {
                        var reader = new ReferenceXmlReaderV14(m_NetSerializer.AddLabel(),Dependency);
                        m_Labels.Add(reader);
                        isOk &= reader.Read("ORef");
                    }
                    else
                    {
                        isOk = false;
                        LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                    }
                }
                if (isOk)
                {
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            return isOk;
        }

        /// <summary>
        /// Each child reader is added to its list before its Read runs, so Flush also flushes a
        /// reader whose Read failed. An unknown child is logged and stops the loop with the end tag
        /// unread.
        /// </summary>
        private bool ReadParts()
        {
            bool isOk = true;

            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.ReadAndMoveToContent();
                // Stops at the first failing child and then leaves the end tag unread, like
                // Labels and Wires.
                while (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    switch (nodeName)
                    {
                        case "Part":
                            {
                                // Each Part child gets a new PartXmlReaderV14, built on a part
                                // object that was added to the serializer first.
                                var reader = new PartXmlReaderV14(m_NetSerializer.AddPart(),Dependency);
                                m_Parts.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;
                        case "ORef":
                            {
                                // ORef elements inside Parts are read as references, separately
                                // from the label ORefs in the Labels section.
                                var reader = new ReferenceXmlReaderV14(m_NetSerializer.AddReference(),Dependency);
                                m_References.Add(reader);
                                isOk &= reader.Read("ORef");
                            }
                            break;
                        case "CRef":
                            {
                                // CRef and LRef children get their specific readers, but they
                                // share m_Parts with plain parts, so Flush handles them in the
                                // same pass.
                                var reader = new CallPartXmlReaderV14(m_NetSerializer.AddCallPart(),Dependency);
                                m_Parts.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;
                        case "LRef":
                            {
                                var reader = new InstructionPartXmlReaderV14(m_NetSerializer.AddInstructionPart(),Dependency);
                                m_Parts.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;

                        default:
                            {
                                isOk = false;
                                LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                            }
                            break;
                    }
                }

                if (isOk)
                {
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            return isOk;
        }

        /// <summary>
        /// Same pattern as Labels: it stops after a failing Wire and then leaves the end tag
        /// unread.
        /// </summary>
        private bool ReadWires()
        {
            bool isOk = true;

            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.ReadAndMoveToContent();
                while (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    if (nodeName == "Wire")
                    {

                        // The wire object is added to the serializer and the reader is listed
                        // before reading, so a failed wire still takes part in Flush.
                        var reader = new WireXmlReaderV14(m_NetSerializer.AddWire(), Dependency);
                        m_Wires.Add(reader);
                        isOk &= reader.Read();
                    }
                    else
                    {
                        isOk = false;
                        LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                    }
                }
                if (isOk)
                {
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            return isOk;
        }


        /// <summary>
        /// Reads the attributes in both branches. The empty form then just advances. A non-empty
        /// element is accepted only when it has no child elements.
        /// </summary>
        private bool ReadAbsoluteReference()
        {
            bool isOk = true;
            if (XmlReader.IsEmptyElement)
            {
                isOk &= ReadAttributesAbsoluteReference();
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                isOk &= ReadAttributesAbsoluteReference();
                XmlReader.ReadAndMoveToContent();
                // No child is read or skipped inside this loop. The first child element is logged
                // and stops reading, leaving the end tag unread.
                while (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    String nodeName = XmlReader.GetNodeName();
                    isOk = false;
                    LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                }
                if (isOk)
                {
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            return isOk;
        }

        /// <summary>
        /// Accepts only Name, which is stored as the net's name. Any other attribute is logged
        /// under FlgNet. The reader moves back to the element regardless of earlier failures.
        /// </summary>
        private bool ReadAttributesAbsoluteReference()
        {
            bool isOk = true;


            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    string attributeValue = XmlReader.Value;
                    switch (attributeName)
                    {
                        case "Name":
                            {
                                m_NetData.Name = attributeValue;
                            }
                            break;
                        default:
                            {
                                isOk = false;
                                LogNetError(ErrorKind.NotExpectedXMLAttribute, "FlgNet", attributeName);
                            }
                            break;
                    }
                } while (XmlReader.MoveToNextAttribute());
            }

            if (XmlReader.NodeType == System.Xml.XmlNodeType.Attribute)
            {
                isOk &= XmlReader.MoveToElement();
            }
            return isOk;
        }

        /// <summary>
        /// Attaches the reader's current line and position. So the reported location is wherever
        /// the cursor is when the error is logged, such as on the offending attribute during an
        /// attribute loop.
        /// </summary>
        private void LogNetError(ErrorKind netErrorKind, String xMLNode, String xMLAttribute)
        {
            Dependency.ErrorFeedback.LogNetError(netErrorKind, ErrorFeedbackExtension.GetNewExtendedErrorInfo(xMLAttribute:xMLAttribute, xMLNode:xMLNode, lineNumber:XmlReader.GetLineNumber(), linePosition:XmlReader.GetLinePosition()));
        }

        /// <summary>
        /// The FlgNet name is compared case-insensitively. The four sections may appear in any
        /// order and any number of times. An unknown child is logged and stops the loop.
        /// </summary>
        public bool Read()
        {
            bool isNextNodeIncorrect = false;
            bool isOk = false;
            if (XmlReader.NodeType == System.Xml.XmlNodeType.Element && String.Compare(XmlReader.GetNodeName(), "FlgNet", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                isOk = true;
                isNextNodeIncorrect = true;
                isOk &= ReadAttributes();
                // When the attributes fail, neither the children nor the end tag are read, and the
                // reader stays on the FlgNet element.
                if (isOk)
                {
                    XmlReader.ReadAndMoveToContent();
                    while (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();
                        switch (nodeName)
                        {
                            case "AbsoluteReference":
                                {
                                    isOk &= ReadAbsoluteReference();
                                }
                                break;
                            case "Labels":
                                {
                                    isOk &= ReadLabels();
                                }
                                break;
                            case "Parts":
                                {
                                    isOk &= ReadParts();
                                }
                                break;
                            case "Wires":
                                {
                                    isOk &= ReadWires();
                                }
                                break;
                            default:
                                {
                                    isOk = false;
                                    LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                }
                                break;
                        }
                    }
                }
                // The end tag is read only after a complete, successful pass, so after any failure
                // the reader position is left as the failing step set it.
                if (isOk)
                {
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            // NodeNotFound is logged only when the start node is not FlgNet. Failures inside the
            // element are logged by the step that failed.
            if (!isNextNodeIncorrect)
            {
                LogNetError(ErrorKind.NodeNotFound, null, null);
            }
            return isOk;
        }

        /// <summary>
        /// Copies the net data first, then flushes labels, parts, references and wires in that
        /// order, each list in document order. The &amp;= chain does not short-circuit, so every
        /// stored reader is flushed even after an earlier failure.
        /// </summary>
        bool IFlushDataV14.Flush()
        {
            bool isOk = true;
            isOk &= m_NetData.CopyTo(m_NetSerializer);

            foreach (IFlushDataV14 item in m_Labels)
            {
                isOk &= item.Flush();
            }

            foreach (IFlushDataV14 item in m_Parts)
            {
                isOk &= item.Flush();
            }

            foreach (IFlushDataV14 item in m_References)
            {
                isOk &= item.Flush();
            }

            foreach (IFlushDataV14 item in m_Wires)
            {
                isOk &= item.Flush();
            }
            return isOk;
        }
    }
}
