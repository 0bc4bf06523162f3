/*
 * Reads one FlgNet element of the V11 format in two phases. Read walks the XML through the shared
 * XmlReaderAccessV14. It parses the FlgNet attributes into a NetDataV11 and then handles the
 * Labels, Parts and Wires sections. For each item it asks the net serializer for a child
 * serializer through an Add method, and a reader reads the item at once and is kept in one of four
 * lists. Flush runs afterwards and copies the net data, then flushes the lists in the order
 * labels, parts, references, wires. The read loops stop at the first failure, and an end tag is
 * consumed only when everything before it succeeded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// Reads one FlgNet element of the V11 format, which holds the network attributes, labels,
    /// parts (with the operands among them) and wires, as the V11 writer writes them. It keeps a
    /// reader for every item so that Flush can copy all collected data to the serializers afterwards.
    /// </summary>
    internal class NetXmlReaderV11 : IFlushDataV11
    {
        #region Fields
        private readonly IDependencyV11 m_Dependency;
        private readonly IExchangeNetV11 m_NetSerializer;
        private readonly NetDataV11 m_NetData = new NetDataV11();
        /// <summary>
        /// Each list keeps the document order of its items, and Flush walks the lists in that same
        /// order.
        /// </summary>
        private readonly IList<IFlushDataV11> m_Labels = new List<IFlushDataV11>();
        private readonly IList<IFlushDataV11> m_Parts = new List<IFlushDataV11>();
        /// <summary>
        /// Holds the ORef items found inside Parts, kept apart from m_Parts so that every operand
        /// is flushed after every part.
        /// </summary>
        private readonly IList<IFlushDataV11> m_References = new List<IFlushDataV11>();
        private readonly IList<IFlushDataV11> m_Wires = new List<IFlushDataV11>();
        #endregion

        #region Constructor
        public NetXmlReaderV11(IDependencyV11 dependency, IExchangeNetV11 netSerializer)
        {
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            m_NetSerializer = netSerializer ?? throw new ArgumentNullException(nameof(netSerializer));
        }
        #endregion

        #region Properties
        /// <summary>
        /// All readers in the net share this access object, so each child read moves the position
        /// this class reads from next.
        /// </summary>
        private XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Read
        /// <summary>
        /// Every attribute is checked by name; the Version must be the V11 one (its revision is
        /// not compared).
        /// </summary>
        private bool ReadAttributes()
        {
            // An element without attributes passes, because isOk starts true.
            bool isOk = true;
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    string attributeValue = XmlReader.Value;
                    // Unknown attributes clear isOk but do not end the loop, so every unexpected
                    // attribute gets its own log entry.
                    switch (attributeName)
                    {
                        case XmlStringsV11.Attributes.Name:
                            m_NetData.Name = attributeValue;
                            break;
                        case XmlStringsV11.Attributes.Version:
                            // Version.TryParse of a two-part value such as "1.2" gives Build -1,
                            // which matches only if Version_V11 also has no build part. A value
                            // that differs from Version_V11 only in its revision passes.
                            if (!Version.TryParse(attributeValue, out Version version) || !CompareVersionButIgnoreRevisionNumber(version))
                            {
                                isOk = false;
                                LogNetError(ErrorKind.UnhandledValue, XmlStringsV11.Nodes.FlgNet, attributeName);
                            }
                            break;
                        case XmlStringsV11.Attributes.Lang:
                            {
                                // The language name is compared without regard to case. On failure
                                // the default enum value is stored anyway and isOk turns false.
                                isOk &= Enum.TryParse(attributeValue, true, out ProgrammingLanguage language);
                                m_NetData.Language = language;
                            }
                            break;
                        case XmlStringsV11.Attributes.Routed:
                            {
                                // A failed parse stores false or 0 and only clears isOk, without
                                // an entry in the error log.
                                isOk &= bool.TryParse(attributeValue, out bool routed);
                                m_NetData.Routed = routed;
                            }
                            break;
                        case XmlStringsV11.Attributes.RefId:
                            {
                                isOk &= int.TryParse(attributeValue, out int refId);
                                m_NetData.RefId = refId;
                            }
                            break;
                        case XmlStringsV11.Attributes.UId:
                            {
                                isOk &= int.TryParse(attributeValue, out int uId);
                                m_NetData.UId = uId;
                            }
                            break;
                        default:
                            isOk = false;
                            LogNetError(ErrorKind.NotExpectedXMLAttribute, XmlStringsV11.Nodes.FlgNet, attributeName);
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            // After the attribute loop the reader sits on an attribute. It must return to the
            // element so that IsEmptyElement and ReadAndMoveToContent in Read act on FlgNet
            // itself.
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                isOk &= XmlReader.MoveToElement();
            }
            return isOk;
        }

        private static bool CompareVersionButIgnoreRevisionNumber(Version version)
        {
            Version v11 = XmlStringsV11.Values.Version_V11;
            // Only Major, Minor and Build are compared, so the revision of the read version has no
            // effect.
            return version.Major == v11.Major && version.Minor == v11.Minor && version.Build == v11.Build;
        }

        private bool ReadLabels()
        {
            bool isOk = true;
            // IsEmptyElement has to be taken before ReadAndMoveToContent moves past the start tag.
            // An empty element such as <Labels/> has no end tag to consume.
            bool isEmpty = XmlReader.IsEmptyElement;
            XmlReader.ReadAndMoveToContent();
            if (!isEmpty)
            {
                // The loop ends at the first node that is not an element, such as the closing
                // Labels tag, or at the first failure.
                while (isOk && XmlReader.NodeType == XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    if (nodeName == XmlStringsV11.Nodes.ORef)
                    {
                        var reader = new ReferenceXmlReaderV11(m_NetSerializer.AddLabel(), m_Dependency);
                        m_Labels.Add(reader);
                        isOk &= reader.Read();
                    }
                    else
                    {
                        // An unexpected node ends the loop and leaves the reader on that node.
                        isOk = false;
                        LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                    }
                }
                if (isOk)
                {
                    // The closing tag is consumed only on success, so after a failure the reader
                    // stays where the failure happened.
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            return isOk;
        }

        /// <summary>
        /// The writer puts the operands (ORef) of the net into Parts, after the parts.
        /// </summary>
        private bool ReadParts()
        {
            bool isOk = true;
            bool isEmpty = XmlReader.IsEmptyElement;
            XmlReader.ReadAndMoveToContent();
            if (!isEmpty)
            {
                while (isOk && XmlReader.NodeType == XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    // Each item type gets its own Add method, so the serializer creates its part
                    // objects in document order. Operands are the exception: they are added as
                    // references, not as parts.
                    switch (nodeName)
                    {
                        case XmlStringsV11.Nodes.Part:
                            {
                                var reader = new PartXmlReaderV11(m_NetSerializer.AddPart(), m_Dependency);
                                m_Parts.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;
                        case XmlStringsV11.Nodes.CRef:
                            {
                                var reader = new CallPartXmlReaderV11(m_NetSerializer.AddCallPart(), m_Dependency);
                                m_Parts.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;
                        case XmlStringsV11.Nodes.LRef:
                            {
                                var reader = new InstructionPartXmlReaderV11(m_NetSerializer.AddInstructionPart(), m_Dependency);
                                m_Parts.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;
                        case XmlStringsV11.Nodes.ORef:
                            {
                                var reader = new ReferenceXmlReaderV11(m_NetSerializer.AddReference(), m_Dependency);
                                m_References.Add(reader);
                                isOk &= reader.Read();
                            }
                            break;
                        default:
                            // Any other node in Parts logs NotExpectedXMLNode with the node name
                            // and ends the loop.
                            isOk = false;
                            LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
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

        private bool ReadWires()
        {
            bool isOk = true;
            bool isEmpty = XmlReader.IsEmptyElement;
            XmlReader.ReadAndMoveToContent();
            if (!isEmpty)
            {
                // Only Wire elements are allowed here; anything else logs NotExpectedXMLNode and
                // ends the loop.
                while (isOk && XmlReader.NodeType == XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    if (nodeName == XmlStringsV11.Nodes.Wire)
                    {
                        var reader = new WireXmlReaderV11(m_NetSerializer.AddWire(), m_Dependency);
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

        private void LogNetError(ErrorKind netErrorKind, string xMLNode, string xMLAttribute)
        {
            // The error is logged with the line number and position of the reader at the time of
            // logging, not those of the element start.
            m_Dependency.ErrorFeedback.LogNetError(netErrorKind, ErrorFeedbackExtension.GetNewExtendedErrorInfo(xMLAttribute: xMLAttribute, xMLNode: xMLNode,
                lineNumber: XmlReader.GetLineNumber(), linePosition: XmlReader.GetLinePosition()));
        }

        /// <summary>
        /// Reads a FlgNet element; fails and logs NodeNotFound when the reader is not on one.
        /// </summary>
        public bool Read()
        {
            bool foundNode = false;
            bool isOk = false;
            // The element name is compared without regard to case, so flgnet is accepted as well
            // as FlgNet.
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV11.Nodes.FlgNet, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                isOk = true;
                // foundNode separates a wrong node from a failed read; only a wrong node is logged
                // here as NodeNotFound.
                foundNode = true;
                isOk &= ReadAttributes();
                // When an attribute fails, no section is read and the reader is left at the FlgNet
                // element.
                if (isOk)
                {
                    bool isEmpty = XmlReader.IsEmptyElement;
                    XmlReader.ReadAndMoveToContent();
                    if (!isEmpty)
                    {
                        // Sections may come in any order and more than once; two Parts sections
                        // both add to the same lists.
                        while (isOk && XmlReader.NodeType == XmlNodeType.Element)
                        {
                            string nodeName = XmlReader.GetNodeName();
                            switch (nodeName)
                            {
                                case XmlStringsV11.Nodes.Labels:
                                    isOk &= ReadLabels();
                                    break;
                                case XmlStringsV11.Nodes.Parts:
                                    isOk &= ReadParts();
                                    break;
                                case XmlStringsV11.Nodes.Wires:
                                    isOk &= ReadWires();
                                    break;
                                default:
                                    isOk = false;
                                    LogNetError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                    break;
                            }
                        }
                        if (isOk)
                        {
                            XmlReader.ReadEndElementAndMoveToContent();
                        }
                    }
                }
            }
            if (!foundNode)
            {
                LogNetError(ErrorKind.NodeNotFound, null, null);
            }
            return isOk;
        }
        #endregion

        #region Flush
        bool IFlushDataV11.Flush()
        {
            // The net data is copied before any item, and &= makes sure that every item is flushed
            // even after an earlier failure.
            bool isOk = m_NetData.CopyTo(m_NetSerializer);
            foreach (IFlushDataV11 item in m_Labels)
            {
                isOk &= item.Flush();
            }
            foreach (IFlushDataV11 item in m_Parts)
            {
                isOk &= item.Flush();
            }
            // The operands read from Parts are flushed only after all parts have been flushed.
            foreach (IFlushDataV11 item in m_References)
            {
                isOk &= item.Flush();
            }
            foreach (IFlushDataV11 item in m_Wires)
            {
                isOk &= item.Flush();
            }
            return isOk;
        }
        #endregion
    }
}
