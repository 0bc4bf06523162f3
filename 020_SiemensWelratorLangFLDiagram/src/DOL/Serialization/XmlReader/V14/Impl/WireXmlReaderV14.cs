/*
 * Parses one Wire element into a WireDataV14 holding the wire's UId, a power-rail flag and an
 * ordered list of connection endpoints, then on Flush copies it to the IExchangeWireV14 given at
 * construction. Read checks the element name, reads the wire's attributes, then turns each child
 * element into one connection object chosen by the child's name. It reads the endpoint attributes
 * before that choice and advances past each child with a single read. LogWireError reports
 * problems with the wire UId and the cursor position. Flush is meant to follow Read.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
    using System.Xml;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
    using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

    /// <summary>
    /// Reads a wires from a VisuXML v14 file.
    /// </summary>
    internal class WireXmlReaderV14 : ReaderBaseV14, IFlushDataV14
    {
        #region data
        /// <summary>
        /// Receives the parsed wire on Flush; Read never touches it.
        /// </summary>
        private IExchangeWireV14 m_WireSerializer;
        /// <summary>
        /// Accumulates the wire UId, the power-rail flag and the connections in document order
        /// until Flush.
        /// </summary>
        private WireDataV14 m_WireData;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public WireXmlReaderV14(
            IExchangeWireV14 wireSerializer,
            IDependencyXmlReaderV14 dependency)
            : base(dependency)
        {
            // The dependency was already checked by the base constructor, so only the serializer
            // is validated here.
            if (wireSerializer == null)
            {
                throw new System.ArgumentNullException("wireSerializer");
            }

            m_WireSerializer = wireSerializer;

            Init();
        }
        #endregion

        #region helper
        /// <summary>
        /// Initializes the class.
        /// FL diagram default values should match the instruction default values.
        /// </summary>
        private void Init()
        {
            // IsPowerline stays false unless a Powerrail child is read; ViewInfo is never set by
            // this reader.
            m_WireData = new WireDataV14
            {
                IsPowerline = false,
                Layer = ElementLayer.Standard,
                ViewInfo = null,
            };
        }
        #endregion

        #region read xml
        /// <summary>
        /// Read the attributes of the current xml node (current cursor position)
        /// </summary>
        /// <returns>true if reading was successfull, false otherwise</returns>
        private bool ReadAttributes()
        {
            // A bad UId or an unknown attribute makes the result false, but every attribute is
            // still visited.
            bool success = true;

            // loop through all attributes
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    string valueString = XmlReader.Value;

                    switch (attributeName)
                    {
                        case XmlStringsV14.AttributeUId:
                            {
                                int value;
                                // "3" gives UId 3; a non-numeric value stores 0 and makes success
                                // false.
                                success &= int.TryParse(valueString, out value);
                                m_WireData.UId = value;
                            }
                            break;
                        // DictId on the wire itself is accepted without storing its value.
                        case XmlStringsV14.AttributeDictId:
                            {
                                // Ignore the DictID
                            }
                            break;
                        default:
                            {
                                success = false;

                                LogWireError(errorKind: ErrorKind.NotExpectedXMLAttribute,
                                                xMLNode: XmlStringsV14.NodeWire,
                                                xMLAttribute: attributeName);
                            }
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }

            // Unlike the other readers, the cursor returns to the element whether or not the
            // attributes succeeded.
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }

            return success;
        }

        /// <summary>
        /// Uses named arguments; the wire UId comes from the container, so errors logged before the
        /// UId attribute is parsed carry its default.
        /// </summary>
        private void LogWireError(ErrorKind errorKind, string xMLNode, string xMLAttribute)
        {
            Dependency.ErrorFeedback.LogWireError(
                errorKind: errorKind,
                extendedErrorInfo: ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                            wireUId: m_WireData.UId,
                                            xMLNode: xMLNode,
                                            xMLAttribute: xMLAttribute,
                                            lineNumber: XmlReader.GetLineNumber(),
                                            linePosition: XmlReader.GetLinePosition()));

        }

        #endregion

        #region IXmlObject-methods
        /// <summary>
        /// IXmlObject.Read
        /// 
        /// Reads child nodes of OConnection and PConnection and add them as port_data to the data container.
        /// </summary>
        public bool Read()
        {
            // Preparation for Logging unfound nodes.
            bool success = false;
            // Requires the cursor on a Wire element, compared case-insensitively; otherwise it
            // logs NodeNotFound, returns false and leaves the cursor unmoved.
            bool foundNode = false;

            // check the current node
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV14.NodeWire, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;

                // read the attributes
                success &= ReadAttributes();

                // prepare, loop through child nodes, terminate
                if (XmlReader.IsEmptyElement)
                {
                    // move to next node
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();

                    // Each child element adds at most one entry, and the loop stops at the end tag
                    // or at the first failure.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        // All candidate attributes are fetched before the child's name is checked,
                        // because each case reads past the element afterwards; attributes a child
                        // does not carry come back as whatever GetAttribute returns for absent
                        // names.
                        string pinName = XmlReader.GetAttribute(XmlStringsV14.AttributePinName);
                        string paraNum = XmlReader.GetAttribute(XmlStringsV14.AttributeParaNum);
                        string uId = XmlReader.GetAttribute(XmlStringsV14.AttributeUId);
                        string dictIdAttribute = XmlReader.GetAttribute(XmlStringsV14.AttributeDictId);
                        string dictStringAttribute = XmlReader.GetAttribute(XmlStringsV14.AttributeDictString);

                        string nodeName = XmlReader.GetNodeName();

                        switch (nodeName)
                        {
                            // A Powerrail child adds no connection; it only marks the whole wire
                            // as a power line.
                            case XmlStringsV14.NodePowerrail:
                                {
                                    // signal power rail wire
                                    m_WireData.IsPowerline = true;

                                    // read next node
                                    XmlReader.ReadAndMoveToContent();
                                }
                                break;
                            case XmlStringsV14.NodePConnection:
                                {
                                    int partUIdValue;
                                    // The part UId is required: "12" gives PartUId 12, while a
                                    // missing or non-numeric value gives 0 and fails the wire. The
                                    // connection is added either way.
                                    success &= int.TryParse(uId, out partUIdValue);

                                    int dictIdAttributeValue = 0;
                                    // DictId is optional: missing or empty means CommentId 0 and
                                    // stays valid; "abc" is invalid, which fails the wire, and
                                    // since TryParse stored 0 the connection still gets CommentId
                                    // 0.
                                    bool dictIdAttributeIsValid = string.IsNullOrEmpty(dictIdAttribute) ||
                                                                   int.TryParse(dictIdAttribute, out dictIdAttributeValue);

                                    success &= dictIdAttributeIsValid;

                                    m_WireData.Connections.Add(new ConnectionToPartDataV14()
                                    {
                                        PartUId = partUIdValue,
                                        ConnectionName = pinName,
                                        CommentId = string.IsNullOrEmpty(dictIdAttribute) ? 0 : dictIdAttributeValue,
                                        CommentString = dictStringAttribute
                                    });

                                    // read next node
                                    XmlReader.ReadAndMoveToContent();
                                }
                                break;
                            case XmlStringsV14.NodeOConnection:
                                {
                                    // Only the UId attribute is used; it becomes the ReferenceUId
                                    // that links the wire to a reference element.
                                    int refUIdValue;
                                    success &= int.TryParse(uId, out refUIdValue);

                                    m_WireData.Connections.Add(new ConnectionToReferenceDataV14()
                                    {
                                        ReferenceUId = refUIdValue,
                                    });

                                    // read next node
                                    XmlReader.ReadAndMoveToContent();
                                }
                                break;
                            case XmlStringsV14.NodeCConnection:
                                {
                                    // Parsed like a PConnection, except that ParaNum rather than
                                    // PinName becomes the connection name.
                                    int partUIdValue;

                                    // UId of the instruction containing this connection
                                    success &= int.TryParse(uId, out partUIdValue);

                                    int dictIdAttributeValue = 0;
                                    bool dictIdAttributeIsValid = string.IsNullOrEmpty(dictIdAttribute) ||
                                                                   int.TryParse(dictIdAttribute, out dictIdAttributeValue);

                                    success &= dictIdAttributeIsValid;

                                    m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV14()
                                    {
                                        PartUId = partUIdValue,
                                        ConnectionName = paraNum,
                                        CommentId = string.IsNullOrEmpty(dictIdAttribute) ? 0 : dictIdAttributeValue,
                                        CommentString = dictStringAttribute
                                    });

                                    // read next node
                                    XmlReader.ReadAndMoveToContent();
                                }
                                break;
                            case XmlStringsV14.NodeOpenBranch:
                                {
                                    // An open branch is stored as a part connection with the
                                    // OpenBranch constant as its name and zero for the part and
                                    // comment ids.
                                    m_WireData.Connections.Add(new ConnectionToPartDataV14()
                                    {
                                        ConnectionName = XmlStringsV14.AttributeOpenBranch,
                                        PartUId = 0,
                                        CommentId = 0,
                                        CommentString = null
                                    });

                                    // read next node
                                    XmlReader.ReadAndMoveToContent();
                                }
                                break;
                            default:
                                {
                                    // The first unknown child fails the wire and ends the loop
                                    // without consuming that child.
                                    success = false;

                                    LogWireError(errorKind: ErrorKind.NotExpectedXMLNode,
                                                    xMLNode: nodeName,
                                                    xMLAttribute: null);
                                }
                                break;
                        }
                    }


                    // terminate successfully
                    if (success)
                    {
                        // On failure the end tag is left unread and false is returned with the
                        // cursor still inside the wire.
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }

            // if node was not found
            if (!foundNode)
            {
                // Logged with no node name because the name check failed; the cursor stays on the
                // node it found.
                LogWireError(errorKind: ErrorKind.NodeNotFound,
                                xMLNode: null,
                                xMLAttribute: null);
            }

            return success;
        }

        #endregion

        #region IFlushDataV5
        /// <summary>
        /// Flush to the exchange data container (i.e. IExchangeWire)
        /// </summary>
        bool IFlushDataV14.Flush()
        {
            // CheckConsistency runs before CopyTo, so the exchange object receives the checked
            // data; the result is that of CopyTo.
            bool success = true;
            m_WireData.CheckConsistency();

            return success && m_WireData.CopyTo(m_WireSerializer);
        }
        #endregion
    }
}
