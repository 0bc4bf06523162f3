/*
 * Parses one reference element (ORef by default) into a ReferenceDataV14 and, on Flush, copies it
 * to the IExchangeReferenceV14 given at construction. Read checks the element name, reads the UId
 * and RefId attributes, and accepts only AbsoluteReference children, whose DisplayName becomes the
 * reference's display string. Errors go through LogReferenceError with the reference's UId and the
 * cursor position. Flush is meant to run after Read, because it copies whatever the container
 * holds at that moment.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
    using System.Xml;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
    using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

    /// <summary>
    /// Reads a term's reference from a VisuXML v14 FBD file.
    /// </summary>
    internal class ReferenceXmlReaderV14 : ReaderBaseV14, IFlushDataV14
    {
        #region data
        /// <summary>
        /// Collects the parsed attributes; it starts with the defaults from Init and is filled in
        /// by Read.
        /// </summary>
        private ReferenceDataV14 m_ReferenceData;
        /// <summary>
        /// Destination of Flush; nothing is written to it during Read.
        /// </summary>
        private IExchangeReferenceV14 m_ReferenceSerializer;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReferenceXmlReaderV14(
            IExchangeReferenceV14 referenceSerializer,
            IDependencyXmlReaderV14 dependency)
            : base(dependency)
        {
            // The base constructor has already rejected a null dependency before this check runs.
            if (referenceSerializer == null)
            {
                throw new System.ArgumentNullException("referenceSerializer");
            }

            m_ReferenceSerializer = referenceSerializer;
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
            // RefId 0 and a null DisplayString remain when the XML has no RefId attribute or no
            // AbsoluteReference DisplayName.
            m_ReferenceData = new ReferenceDataV14
            {
                Layer = ElementLayer.Standard,
                DisplayString = null,
                RefId = 0,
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
            // Any failing attribute makes the result false, but the loop still visits every
            // attribute.
            bool success = true;

            // loop through all attributes
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    // The value is read before the switch, so each case parses the text of the
                    // attribute the cursor is currently on.
                    string valueString = XmlReader.Value;

                    switch (attributeName)
                    {
                        case XmlStringsV14.AttributeUId:
                            {
                                int value;
                                success &= int.TryParse(valueString, out value);
                                m_ReferenceData.UId = value;
                            }
                            break;
                        // "5" yields RefId 5; a non-numeric value stores 0 and makes success
                        // false.
                        case XmlStringsV14.AttributeRefId:
                            {
                                int value;
                                success &= int.TryParse(valueString, out value);
                                m_ReferenceData.RefId = value;
                            }
                            break;
                        // DictId is accepted so that it is not reported as unexpected, but its
                        // value is not stored.
                        case XmlStringsV14.AttributeDictId:
                            {
                                // Ignore the DictID
                            }
                            break;
                        default:
                            {
                                // Unknown attributes are logged against the ORef node name even
                                // when Read was called with a different element name.
                                success = false;

                                LogReferenceError(errorKind: ErrorKind.NotExpectedXMLAttribute,
                                                xMLNode: XmlStringsV14.NodeORef,
                                                xMLAttribute: attributeName);
                            }
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }

            // The cursor goes back to the element only after a fully successful attribute pass,
            // which the IsEmptyElement check in Read relies on.
            if (success && XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }

            return success;
        }

        /// <summary>
        /// Passes m_ReferenceData.UId as the third positional argument; errors raised before the
        /// UId attribute is parsed carry the default UId.
        /// </summary>
        private void LogReferenceError(ErrorKind errorKind, string xMLNode, string xMLAttribute)
        {
            Dependency.ErrorFeedback.LogReferenceError(
                errorKind: errorKind,
                extendedErrorInfo: ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                            null,
                                            null,
                                            m_ReferenceData.UId,
                                            xMLNode: xMLNode,
                                            xMLAttribute: xMLAttribute,
                                            lineNumber: XmlReader.GetLineNumber(),
                                            linePosition: XmlReader.GetLinePosition()));
        }

        /// <summary>
        /// Reads the AbsoluteReference node from a VisuXML v14.
        /// </summary>
        private bool ReadAbsoluteReference()
        {
            // Preparation for Logging unfound nodes.
            bool success = false;
            // Succeeds only when the cursor is on an AbsoluteReference element with acceptable
            // attributes and no child elements; otherwise it returns false, and NodeNotFound is
            // logged when the name did not match.
            bool foundNode = false;

            // check node condition
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV14.NodeAbsoluteReference, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;

                // read the attributes
                success &= ReadAttributesAbsoluteReference();

                // prepare, loop through child nodes, terminate
                if (XmlReader.IsEmptyElement)
                {
                    // move to next node
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();

                    // The first child element is logged as unexpected and ends the loop, because
                    // success becomes false.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        // No child should exist:
                        string nodeName = XmlReader.GetNodeName();

                        //Log contradiction - that shouldn't happen
                        success = false;

                        LogReferenceError(errorKind: ErrorKind.NotExpectedXMLNode,
                                        xMLNode: nodeName,
                                        xMLAttribute: null);
                    }

                    // terminate successfully
                    if (success)
                    {
                        // The closing tag is consumed only on success; after a failure the cursor
                        // stays inside the element.
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }

            // if node was not found
            if (!foundNode)
            {
                // Reached only when the name check failed; the cursor is not moved in that case.
                LogReferenceError(errorKind: ErrorKind.NodeNotFound,
                                xMLNode: null,
                                xMLAttribute: null);
            }
            return success;
        }

        /// <summary>
        /// Read the attributes of the current xml node (current cursor position)
        /// </summary>
        /// <returns>true if reading was successfull, false otherwise</returns>
        private bool ReadAttributesAbsoluteReference()
        {
            bool success = true;

            // loop through all attributes
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();

                    // The inverse of the part reader: DictString is ignored here, and DisplayName
                    // is kept as the reference's display string.
                    switch (attributeName)
                    {
                        // ignore the comment string of the AbsoluteReference node
                        case XmlStringsV14.AttributeDictString:
                            {
                            }
                            break;
                        case XmlStringsV14.AttributeDisplayName:
                            {
                                m_ReferenceData.DisplayString = XmlReader.Value;
                            }
                            break;
                        default:
                            {
                                // Unknown attributes are logged with the Part node name.
                                success = false;

                                LogReferenceError(errorKind: ErrorKind.NotExpectedXMLAttribute,
                                                xMLNode: XmlStringsV14.NodePart,
                                                xMLAttribute: attributeName);
                            }
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }

            if (success && XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }

            return success;
        }

        #endregion

        #region IXmlObject-methods
        /// <summary>
        /// The caller may pass another element name; the comparison is case-insensitive. On success
        /// the cursor ends after the element's closing tag.
        /// </summary>
        public bool Read(string xmlNodeName = Nodes.ORef)
        {
            // Starts true, so a mismatched node reaches the else branch, which sets false
            // explicitly.
            bool success = true;

            // check node condition
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), xmlNodeName, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;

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

                    // Only AbsoluteReference children are allowed, matched by exact name; the loop
                    // stops at the end tag or at the first failing child.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();

                        switch (nodeName)
                        {
                            case XmlStringsV14.NodeAbsoluteReference:
                                {
                                    success &= ReadAbsoluteReference();
                                }
                                break;
                            default:
                                {
                                    success = false;

                                    LogReferenceError(errorKind: ErrorKind.NotExpectedXMLNode,
                                                    xMLNode: nodeName,
                                                    xMLAttribute: null);
                                }
                                break;
                        }
                    }

                    // terminate successfully
                    if (success)
                    {
                        // On failure the end tag is left unread, so the caller sees false with the
                        // cursor inside the element.
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }
            else
            {
                // A node with the wrong name is logged as UnhandledVariable under its actual name,
                // and the cursor is left on it.
                success = false;
                LogReferenceError(errorKind: ErrorKind.UnhandledVariable,
                                xMLNode: XmlReader.GetNodeName(),
                                xMLAttribute: null);
            }

            return success;
        }
        #endregion

        #region IFlushDataV5
        bool IFlushDataV14.Flush()
        {
            // CheckConsistency runs on the parsed data before it is copied; the result is the
            // return value of CopyTo.
            bool success = true;

            m_ReferenceData.CheckConsistency();

            return success && m_ReferenceData.CopyTo(m_ReferenceSerializer);
        }
        #endregion
    }
}
