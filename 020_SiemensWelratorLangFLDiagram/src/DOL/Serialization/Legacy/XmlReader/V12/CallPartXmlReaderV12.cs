/*
 * Parses one CRef element of a version-12 FLD document into call-part data and passes it on to a
 * call-part exchange interface. Read checks that the reader is on a CRef element and hands its
 * attributes to ReadAttributes. It then sends each child element to a matching reader, and each
 * ORef child gets its own ReferenceXmlReaderV12. Parsed values are held in m_CallPartData, in the
 * base class's PartData and in the two reference readers until IFlushDataV12.Flush checks them and
 * copies them to the exchange interfaces. Read therefore has to run before Flush.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12
{
    /// <summary>
    /// XmlReader for CallParts
    /// </summary>
    class CallPartXmlReaderV12 : PartXmlReaderV12, IFlushDataV12
    {
        #region Fields
        /// <summary>
        /// Holds the call-specific attributes (CallType, RefId, DisplayName) until Flush copies
        /// them to CallPartSerializer. Init creates it from the constructor.
        /// </summary>
        private CallPartDataV12 m_CallPartData;
        /// <summary>
        /// only used while parsing
        /// </summary>
        private ReferenceXmlReaderV12 m_Instance;
        /// <summary>
        /// Reader for the first ORef child. The second ORef goes to m_Instance, so the order of the
        /// ORef elements decides which one is the callee and which is the instance.
        /// </summary>
        private ReferenceXmlReaderV12 m_Callee;
        #endregion

        #region Constructor
        /// <summary>
        /// Passes the call-part exchange interface to the base as the part serializer, which
        /// CallPartSerializer later casts back.
        /// </summary>
        public CallPartXmlReaderV12(IExchangeCallPartV12 callPartSerializer, IDependencyV12 dependency)
            : base(callPartSerializer, dependency)
        {
            Init();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Casts the base's PartSerializer. An InvalidCastException results if that object is not
        /// an IExchangeCallPartV12.
        /// </summary>
        private IExchangeCallPartV12 CallPartSerializer
        {
            get
            {
                return (IExchangeCallPartV12)PartSerializer;
            }
        }
        #endregion

        #region Methods
        private void Init()
        {
            m_CallPartData = new CallPartDataV12();
        }

        /// <summary>
        /// Walks every attribute of the CRef element. Known attributes are parsed. An unknown one
        /// sets the result to false and logs NotExpectedXMLAttribute, but the loop goes on, so
        /// every unknown attribute is logged.
        /// </summary>
        private bool ReadAttributes()
        {
            bool result = true;

            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    // Raw text used by the CallType, RefId and DisplayName cases below.
                    string attributeValue = XmlReader.Value;

                    switch (attributeName)
                    {
                        case "DictId": //read DictId attribute
                            result &= ReadAttributeCommentId();
                            break;

                        case "DictString": //read DictString attribute
                            result &= ReadAttributeCommentString();
                            break;

                        case "DisableENO": //read DisableENO attribute
                            result &= ReadAttributeDisableENO();
                            break;

                        case "Gate": //read Gate attribute
                            result &= ReadAttributeGate();
                            break;

                        case "UId": //read UId attribute
                            result &= ReadeAttributeUId();
                            break;

                        case "Layer": //read Layer attribute
                            result &= ReadAttributeLayer();
                            break;

                        case "CallType":
                            RepairCallBoxUsage.CallBoxUsage usage;
                            // The parsed value is stored even when TryParse fails; in that case
                            // only the result turns false.
                            result &= CallBoxUsage.TryParse(attributeValue, out usage);
                            m_CallPartData.CallBoxUsage = usage;
                            break;

                        case "RefId":
                            int refId;
                            // On a non-numeric value int.TryParse yields 0, and that 0 is still
                            // stored while the result turns false. For example, RefId="x" stores 0
                            // and fails the read.
                            result &= int.TryParse(attributeValue, out refId);
                            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
                            break;
                            
                        case "DisplayName":
                            m_CallPartData.DisplayName = attributeValue;
                            break;

                        default:
                            result = false;
                            LogPartError(ErrorKind.NotExpectedXMLAttribute, "CRef", attributeName);
                            break;
                    }

                } while (XmlReader.MoveToNextAttribute());
            }

            // The reader is moved back from the last attribute to the element only on success, so
            // that the IsEmptyElement check and the child loop in Read look at the element node.
            if (result && XmlReader.NodeType == XmlNodeType.Attribute)
            {
                //set focus back on element-node.
                XmlReader.MoveToElement();
            }

            return result;
        }

        /// <summary>
        /// Records a negated pin. A non-empty PinName makes it a connection to a part pin.
        /// Otherwise the ParaNum value names a call-part parameter; that value is null if the
        /// attribute is absent.
        /// </summary>
        protected override bool ReadNegated()
        {
            bool success = true;

            String pinNameString = XmlReader.GetAttribute("PinName");
            String paraNumString = XmlReader.GetAttribute("ParaNum");
            
            // Add either a connection to a part or a connection to a call part parameter depending on whether a pin name is set
            if (!String.IsNullOrEmpty(pinNameString))
            {
                PartData.NegatedConnections.Add
                    (new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection.ConnectionToPartDataV12()
                    {
                        ConnectionName = pinNameString
                    });
            }
            else
            {
                PartData.NegatedConnections.Add
                    (new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection.ConnectionToCallPartParameterDataV12()
                    {
                        ConnectionName = paraNumString
                    });
            }

            // Advances past the Negated element so the loop in Read sees the next sibling.
            XmlReader.ReadAndMoveToContent();
            return success;
        }

        /// <summary>
        /// Uses the same PinName/ParaNum choice as ReadNegated, but adds the connection to
        /// InvisibleConnections.
        /// </summary>
        protected override bool ReadInvisible()
        {
            bool success = true;

            String pinNameString = XmlReader.GetAttribute("PinName");             
            String paraNumString = XmlReader.GetAttribute("ParaNum");

            // Add either a connection to a part or a connection to a call part parameter depending on whether a pin name is set
            if (!String.IsNullOrEmpty(pinNameString))
            {
                PartData.InvisibleConnections.Add
                    (new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection.ConnectionToPartDataV12()
                    {
                        ConnectionName = pinNameString
                    });
            }
            else
            {
                PartData.InvisibleConnections.Add
                    (new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection.ConnectionToCallPartParameterDataV12()
                    {
                        ConnectionName = paraNumString
                    });
            }

            // Advances past the Invisible element so the loop in Read sees the next sibling.
            XmlReader.ReadAndMoveToContent();
            return success;
        }

        /// <summary>
        /// Assigns ORef children in order: the first is read as the callee reference and the second
        /// as the instance reference. A third finds both already set, logs UnhandledVariable and
        /// returns false, which ends the child loop in Read.
        /// </summary>
        private bool ReadORef()
        {
            bool result = true;
            ReferenceXmlReaderV12 reader = null;

            //read ORef nodes
            if (m_Callee == null)
            {
                reader = m_Callee = new ReferenceXmlReaderV12(CallPartSerializer.AddCalleeReference(), Dependency);
            }
            else if (m_Instance == null)
            {
                reader = m_Instance = new ReferenceXmlReaderV12(CallPartSerializer.AddInstanceReference(), Dependency);
            }
            if (reader == null)
            {
                result = false;
                LogPartError(ErrorKind.UnhandledVariable, "ORef", null);
            }
            else
            {
                result &= reader.Read();
            }

            return result;
        }
        #endregion

        #region PartXmlReaderV12 implementation

        /// <summary>
        /// Returns false and logs NodeNotFound when the current node is not a CRef element. The
        /// CRef name match ignores case, whereas the child names in the switch below must match
        /// exactly.
        /// </summary>
        public override bool Read()
        {
            bool result = false;
            bool wasPartNodeFound = false;

            if (XmlReader.NodeType == XmlNodeType.Element &&
                String.Compare(XmlReader.GetNodeName(), "CRef", StringComparison.InvariantCultureIgnoreCase) == 0) //Is It A CallPart
                {
                result = true;
                wasPartNodeFound = true;

                result &= ReadAttributes();

                // An empty CRef has no children and no end tag, so one advance is enough.
                if (XmlReader.IsEmptyElement)
                {
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();
                    // Stops at the first failing child or the first non-element node, which in
                    // well-formed input is the CRef end tag. Each child reader has to leave the
                    // reader on the node after its own element.
                    while (result && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        String NodeName = XmlReader.GetNodeName();
                        switch (NodeName)
                        {
                            case "Cardinality":
                                result &= ReadCardinality();
                                break;

                            case "DataType":
                                result &= ReadDataType(NodeName);
                                break;

                            case "Operation":
                                result &= ReadOperation();
                                break;

                            case "Equation":
                                result = ReadEquation(NodeName);
                                break;

                            case "ORef":
                                result &= ReadORef();
                                break;

                            case "ViewInfo":
                                result &= ReadViewInfo();
                                break;

                            case "Negated":
                                result &= ReadNegated();
                                break;

                            case "Invisible":
                                result &= ReadInvisible();
                                break;

                            default:
                                result = false;
                                LogPartError(ErrorKind.NotExpectedXMLNode, NodeName, null);
                                break;
                        }
                    }
                    // The end tag is consumed only on success; on failure the reader stays where
                    // parsing stopped.
                    if (result)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }


            if (wasPartNodeFound == false)
            {
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }

            return result;

        }

        /// <summary>
        /// Runs both consistency checks and flushes the instance and callee readers if they were
        /// created. It then copies the call data and part data to the serializers. Every step runs
        /// even after an earlier failure, and the result is false if any step returned false.
        /// </summary>
        bool IFlushDataV12.Flush()
        {
            bool result = true;

            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();

            if (m_Instance != null)
            {
                result &= ((IFlushDataV12)m_Instance).Flush();
            }
            if (m_Callee != null)
            {
                result &= ((IFlushDataV12)m_Callee).Flush();
            }
            result &= m_CallPartData.CopyTo(CallPartSerializer);
            result &= PartData.CopyTo(PartSerializer);

            return result;
        }
        #endregion
    }
}
