/*
 * Parses one Part element and its child nodes into a PartDataV14 container, then hands that
 * container to the IExchangePartV14 given at construction. Read is the entry point. It checks that
 * the cursor is on a Part element, reads the element's attributes, then dispatches each child
 * element to a Read* helper, which must leave the shared cursor on the next sibling or on the
 * closing tag. Problems are reported through LogPartError, which also records the part's UId and
 * the cursor's line and position. Flush must run after Read; it checks consistency and copies the
 * collected data to the exchange object.
 */
using System.Xml;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14;
using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14.Values;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
    /// <summary>
    /// Class of FL xml-deserialization. Holds information of 'Part' node.
    /// 
    /// The class is not thread safe, since it uses an IExchangeObject for flush.
    /// The IExchangeObject is not threadsafe as well, the IExchangeObject instance
    /// needs to be guarded itself, if necessary.
    /// </summary>
    internal class PartXmlReaderV14 : ReaderBaseV14, IFlushDataV14
    {
        #region data

        /// <summary>
        /// Target of Flush: the parsed data is copied into this object, and the reader never reads
        /// back from it.
        /// </summary>
        private IExchangePartV14 m_PartSerializer;
        /// <summary>
        /// Collects everything Read parses; every Read* helper writes into this one instance until
        /// Flush copies it out.
        /// </summary>
        private PartDataV14 m_PartData;

        #endregion

        #region constructor

        /// <summary>
        /// The base constructor runs first, so a null dependency throws before a null
        /// partSerializer is checked; Init then creates the container with its defaults.
        /// </summary>
        public PartXmlReaderV14(IExchangePartV14 partSerializer, IDependencyXmlReaderV14 dependency)
            : base(dependency)
        {
            if (partSerializer == null)
            {
                throw new System.ArgumentNullException("partSerializer");
            }

            m_PartSerializer = partSerializer;

            Init();
        }

        #endregion

        #region helper

        /// <summary>
        /// The exchange object to store the reader data into
        /// </summary>
        protected IExchangePartV14 PartSerializer
        {
            get { return m_PartSerializer; }
        }

        /// <summary>
        /// The internal data container
        /// </summary>
        protected PartDataV14 PartData
        {
            get { return m_PartData; }
        }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        private void Init()
        {
            // These defaults stay in effect when the XML omits the matching attributes, for
            // example an absent DisableEno attribute leaves DisableENO false.
            m_PartData = new PartDataV14()
            {
                DisableENO = false,
                CommentId = 0,
                Layer = ElementLayer.Standard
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
            // Starts true and is only ever lowered by `&=` or set to false, so one bad attribute
            // makes the whole result false while the loop still visits the remaining attributes.
            bool success = true;

            // loop through all attributes
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();

                    // Matching is an exact, case-sensitive string comparison against the V14
                    // attribute constants, unlike the case-insensitive element-name check in Read.
                    switch (attributeName)
                    {
                        case XmlStringsV14.AttributeDictId:
                            {
                                success &= ReadAttributeCommentId();
                            }
                            break;
                        case XmlStringsV14.AttributeDisableEno:
                            {
                                success &= ReadAttributeDisableENO();
                            }
                            break;
                        case XmlStringsV14.AttributeGate:
                            {
                                success &= ReadAttributeGate();
                            }
                            break;
                        case XmlStringsV14.AttributeUId:
                            {
                                success &= ReadeAttributeUId();
                            }
                            break;
                        default:
                            {
                                // Unknown attributes do not stop the loop, so each one is logged
                                // separately against the Part node.
                                success = false;

                                LogPartError(commonErrorKind: ErrorKind.NotExpectedXMLAttribute,
                                             xMLNode: XmlStringsV14.NodePart,
                                             xMLAttribute: attributeName);
                            }
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }

            // The cursor returns to the element only when every attribute succeeded, so that the
            // caller's IsEmptyElement check and child reads start from the element.
            if (success && XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }

            return success;
        }

        protected bool ReadAttributeCommentId()
        {
            bool success = true;

            // The cursor is on the attribute, so Value is the attribute text; "12" yields
            // CommentId 12, while "abc" makes int.TryParse store 0 and return false, so CommentId
            // becomes 0 and the failure propagates.
            string valueString = XmlReader.Value;
            int value;
            success &= int.TryParse(valueString, out value);
            m_PartData.CommentId = value;

            return success;
        }

        protected bool ReadAttributeCommentString()
        {
            bool success = true;

            // Stored verbatim with no validation; this is reached from the AbsoluteReference
            // attribute loop, not from the Part attributes.
            string valueString = XmlReader.Value;
            m_PartData.CommentString = valueString;

            return success;
        }

        protected bool ReadAttributeDisableENO()
        {
            bool success = true;


            // bool.TryParse ignores case, so "True" and "false" parse, but "1" fails, which leaves
            // DisableENO false and returns false.
            string valueString = XmlReader.Value;
            bool value;
            success &= bool.TryParse(valueString, out value);
            m_PartData.DisableENO = value;

            return success;
        }

        protected bool ReadAttributeGate()
        {
            bool success = true;

            // The gate text is kept as a raw string; any value, including an empty one, is
            // accepted.
            string valueString = XmlReader.Value;
            m_PartData.Gate = valueString;

            return success;
        }

        protected bool ReadeAttributeUId()
        {
            bool success = true;

            // Same parse rules as the comment id; the resulting UId is also what LogPartError
            // attaches to every later error for this part.
            string valueString = XmlReader.Value;
            int value;
            success &= int.TryParse(valueString, out value);
            m_PartData.UId = value;

            return success;
        }

        protected bool ReadAutomaticTyped()
        {
            bool success = true;
            // The Name attribute must be captured before moving, because ReadAndMoveToContent
            // leaves the AutomaticTyped element.
            string name = XmlReader.GetAttribute(XmlStringsV14.AttributeName);

            //read 'AutomaticTyped'
            XmlReader.ReadAndMoveToContent();

            // An automatic template type gets a Dependent-class type built from a fixed name
            // string, and Auto is set to true to tell it apart from explicit Type template values.
            var type = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Dependent, 0, "???");
            m_PartData.TemplateTypes.Add(new TemplateTypeV14() { Name = name, Type = type, Auto = true });

            return success;
        }

        protected bool ReadTemplateValue()
        {
            bool success = true;

            // Both attributes are read while still on the element; once the cursor moves into the
            // content they are no longer reachable.
            string name = XmlReader.GetAttribute(XmlStringsV14.AttributeName);
            string typeString = XmlReader.GetAttribute(XmlStringsV14.AttributeType);

            string value = null;
            // For an empty element the value stays null. Otherwise the cursor steps into the text
            // node, captures its Value, skips the text and consumes the end tag, so it ends after
            // the element in both branches.
            if (XmlReader.IsEmptyElement)
            {
                //read 'TemplateValue'
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                //read 'TemplateValue'
                XmlReader.ReadAndMoveToContent();
                value = XmlReader.Value;

                //read text
                XmlReader.ReadAndMoveToContent();

                //end 'TemplateValue'
                XmlReader.ReadEndElementAndMoveToContent();
            }

            TemplateValueTypeDef type;
            // The type attribute is checked only after the element has been consumed, so even on
            // failure the cursor is already on the next sibling. System.Enum.TryParse is
            // case-sensitive here and also accepts numeric strings.
            if (!System.Enum.TryParse(typeString, out type))
            {
                success = false;

                LogPartError(commonErrorKind: ErrorKind.UnhandledValue,
                           xMLNode: XmlStringsV14.NodeTemplateValue,
                           xMLAttribute: XmlStringsV14.AttributeType);

                return success;
            }

            switch (type)
            {
                // "4" gives cardinality 4. An empty element passes a null value, so TryParse
                // yields 0 and false, yet the entry with cardinality 0 is still added.
                case TemplateValueTypeDef.Cardinality:
                    {
                        int cardinality;
                        success &= int.TryParse(value, out cardinality);

                        m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV14() { Name = name, Cardinality = cardinality });
                    }
                    break;
                case TemplateValueTypeDef.Operation:
                    {
                        // The operation text is stored unparsed; for an empty element it is null.
                        m_PartData.TemplateOperations.Add(new TemplateOperationV14() { Name = name, Operation = value });
                    }
                    break;
                case TemplateValueTypeDef.Type:
                    {
                        // An explicit type is wrapped as a Dependent-class type named by the
                        // element text, and Auto is false.
                        var type1 = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Dependent, 0, value);
                        m_PartData.TemplateTypes.Add(new TemplateTypeV14() { Name = name, Type = type1, Auto = false });
                    }
                    break;
                default:
                    {
                        success = false;

                        LogPartError(commonErrorKind: ErrorKind.UnhandledValue,
                                   xMLNode: XmlStringsV14.NodeTemplateValue,
                                   xMLAttribute: XmlStringsV14.AttributeType);
                    }
                    break;
            }

            return success;
        }

        protected bool ReadEquation(string xmlNodeName)
        {
            bool success = true;

            // Valid is optional: missing or whitespace-only leaves valid false with no error;
            // "true" sets it; "yes" logs UnhandledValue but parsing of the equation continues.
            string validString = XmlReader.GetAttribute(XmlStringsV14.AttributeValid);

            bool valid = false;
            if (success &&
                !string.IsNullOrWhiteSpace(validString) &&
                !bool.TryParse(validString, out valid))
            {
                success = false;

                LogPartError(commonErrorKind: ErrorKind.UnhandledValue,
                           xMLNode: xmlNodeName,
                           xMLAttribute: XmlStringsV14.AttributeValid);
            }

            string value = string.Empty;
            // An empty element yields an empty equation string. Otherwise the text node's value is
            // captured, passed through Xml.DecodeString, and the cursor is advanced past the text
            // and the closing tag.
            if (XmlReader.IsEmptyElement)
            {
                //read 'Equation'
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                //read 'Equation'
                XmlReader.ReadAndMoveToContent();
                value = XmlReader.Value;

                value = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.DecodeString(value);

                //read text
                XmlReader.ReadAndMoveToContent();

                //end 'Equation'
                XmlReader.ReadAndMoveToContent();
            }

            // Each Equation element replaces the previous container, so only the last Equation
            // child of a Part survives.
            m_PartData.Equation = new EquationContainerV14()
            {
                Equation = value,
                Valid = valid
            };

            return success;
        }

        protected virtual bool ReadNegated()
        {
            bool success = true;

            // PinName is required: when it is missing or whitespace, UnhandledVariable is logged
            // and nothing is added, but the element is still consumed, so the cursor still moves
            // on.
            string partReference = XmlReader.GetAttribute(XmlStringsV14.AttributePinName);
            if (string.IsNullOrWhiteSpace(partReference))
            {
                success = false;

                LogPartError(commonErrorKind: ErrorKind.UnhandledVariable,
                           xMLNode: "negated",
                           xMLAttribute: XmlStringsV14.AttributePinName);
            }
            else
            {
                // Only the pin name is set on this connection; PartUId and comment fields keep the
                // container's defaults.
                PartData.NegatedConnections.Add(new ConnectionToPartDataV14() { ConnectionName = partReference });
            }

            //read 'Negated'
            XmlReader.ReadAndMoveToContent();

            return success;
        }

        /// <summary>
        /// log part reader error
        /// </summary>
        /// <param name="commonErrorKind"></param>
        /// <param name="xMLNode"></param>
        /// <param name="xMLAttribute"></param>
        protected void LogPartError(ErrorKind commonErrorKind, string xMLNode, string xMLAttribute)
        {
            // logging a task 'not expected' or 'unhandled'
            Dependency.ErrorFeedback.LogPartError(errorKind: commonErrorKind,
                                                 extendedErrorInfo: ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                                                null,
                                                                PartData.UId,
                                                                xMLNode: xMLNode,
                                                                xMLAttribute: xMLAttribute,
                                                                lineNumber: XmlReader.GetLineNumber(),
                                                                linePosition: XmlReader.GetLinePosition()));
        }

        /// <summary>
        /// Reached from Read only after the child name matched exactly, so the case-insensitive
        /// check below is normally already satisfied and the NodeNotFound branch is not reached
        /// from that path.
        /// </summary>
        private bool ReadAbsoluteReference()
        {
            // the common variables
            bool success = false;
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

                    // AbsoluteReference must have no child elements: the first one sets success
                    // false and ends the loop after one log entry.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        // No child should exist:
                        string nodeName = XmlReader.GetNodeName();

                        //Log contradiction - that shouldn't happen
                        success = false;

                        LogPartError(commonErrorKind: ErrorKind.NotExpectedXMLNode,
                            xMLNode: nodeName,
                            xMLAttribute: null);
                    }

                    // terminate successfully
                    if (success)
                    {
                        // The closing tag is consumed only on success; on failure the cursor stays
                        // inside the element, and the caller's loop stops anyway because success
                        // is false.
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }
            // if node was not found
            if (!foundNode)
            {
                LogPartError(commonErrorKind: ErrorKind.NodeNotFound,
                           xMLNode: null,
                           xMLAttribute: null);
            }
            return success;
        }

        private bool ReadAttributesAbsoluteReference()
        {
            bool success = true;

            // loop through all attributes
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();

                    switch (attributeName)
                    {
                        case XmlStringsV14.AttributeDictString:
                            {
                                // The DictString of the AbsoluteReference becomes the part's
                                // CommentString, while its DisplayName is skipped; unknown
                                // attributes are logged with the Part node name.
                                success &= ReadAttributeCommentString();
                            }
                            break;

                        // ignore the display name of the AbsoluteReference node,
                        // since the name of the instruction already delivers the information
                        case XmlStringsV14.AttributeDisplayName:
                            {
                            }
                            break;

                        default:
                            {
                                success = false;

                                LogPartError(commonErrorKind: ErrorKind.NotExpectedXMLAttribute,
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
        /// Main entry: requires the cursor on a Part element, compared case-insensitively, and
        /// leaves it after the Part's closing tag on success. When the node is not a Part, it logs
        /// NodeNotFound, returns false and leaves the cursor where it was.
        /// </summary>
        public virtual bool Read()
        {
            // the common variables
            bool success = false;
            bool foundNode = false;

            // check the current node
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV14.NodePart, System.StringComparison.InvariantCultureIgnoreCase) == 0)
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
                    // Steps into the content; the loop then runs while the cursor sits on a child
                    // element and stops at the Part end tag or at the first failure.
                    XmlReader.ReadAndMoveToContent();

                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();

                        // Dispatch by exact child name; each helper advances the cursor itself, so
                        // no Read call is needed here. A child that is not advanced would be seen
                        // again on the next pass.
                        switch (nodeName)
                        {
                            case XmlStringsV14.NodeAutomaticTyped:
                                {
                                    success &= ReadAutomaticTyped();
                                }
                                break;
                            case XmlStringsV14.NodeTemplateValue:
                                {
                                    success &= ReadTemplateValue();
                                }
                                break;
                            case XmlStringsV14.NodeEquation:
                                {
                                    success &= ReadEquation(nodeName);
                                }
                                break;
                            case XmlStringsV14.NodeNegated:
                                {
                                    success &= ReadNegated();
                                }
                                break;
                            case XmlStringsV14.NodeAbsoluteReference:
                                {
                                    success &= ReadAbsoluteReference();
                                }
                                break;
                            default:
                                {
                                    // An unknown child stops the loop because success becomes
                                    // false; the child itself is not consumed.
                                    success = false;

                                    LogPartError(commonErrorKind: ErrorKind.NotExpectedXMLNode,
                                                 xMLNode: nodeName,
                                                 xMLAttribute: null);
                                }
                                break;
                        }
                    }

                    // terminate successfully
                    if (success)
                    {
                        // After a failure the end tag is left unread, so the caller finds the
                        // cursor inside the Part and gets false.
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }

            if (!foundNode)
            {
                LogPartError(commonErrorKind: ErrorKind.NodeNotFound,
                           xMLNode: null,
                           xMLAttribute: null);
            }

            return success;
        }

        #endregion

        #region IFlushDataV5
        /// <summary>
        /// Flush to the exchange data container (i.e. IExchangePart)
        /// </summary>
        bool IFlushDataV14.Flush()
        {
            // CheckConsistency(true) runs on the parsed data before CopyTo, so the exchange object
            // receives the checked state; the return value is the result of CopyTo.
            int allLogicalAnds = 1;

            //Observe implicit logical link
            m_PartData.CheckConsistency(true);

            // combine
            return 0 != allLogicalAnds
                && m_PartData.CopyTo(m_PartSerializer);
        }
        #endregion
    }
}
