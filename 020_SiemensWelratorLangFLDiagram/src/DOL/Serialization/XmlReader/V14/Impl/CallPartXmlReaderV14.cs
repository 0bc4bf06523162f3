/*
 * Reads one CRef element from the shared XmlReader into a CallPartDataV14 container and the
 * inherited part data, then copies both into the call-part serializer. Read checks that the reader
 * is on a CRef element and reads its attributes. It then sends each child element to a matching
 * reader method until one fails or a non-element node is reached. CodeBlock and Instance children
 * are read by nested ReferenceXmlReaderV14 objects kept in fields. Flush, called later through
 * IFlushDataV14, checks consistency, flushes those nested readers and copies both containers.
 * Problems are reported through the returned bool and the error log.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
   
    /// <summary>
    /// Nothing is reset between calls to Read, so each instance is meant for one CRef element,
    /// followed by one Flush.
    /// </summary>
    internal class CallPartXmlReaderV14 : PartXmlReaderV14, IFlushDataV14
    {
        /// <summary>
        /// Holds the call-specific values found while reading, namely the interface RefId and the
        /// DisplayName. They reach the serializer only in Flush.
        /// </summary>
        private CallPartDataV14 m_CallPartData;
        /// <summary>
        /// Stays null until an Instance child is read, and Flush checks for that. Each further
        /// Instance child replaces the stored reader, so only the last one is flushed.
        /// </summary>
        private ReferenceXmlReaderV14 m_Instance;
        /// <summary>
        /// Works like m_Instance, but for CodeBlock children: it is null when there are none, and
        /// only the last reader is kept.
        /// </summary>
        private ReferenceXmlReaderV14 m_Callee;

        public CallPartXmlReaderV14(IExchangeCallPartV14 callPartSerializer, IDependencyXmlReaderV14 dependency)
            :base(callPartSerializer, dependency)
        {
            Init();
        }

        /// <summary>
        /// Casts the base PartSerializer back to the call-part interface that the constructor
        /// passed to the base.
        /// </summary>
        private IExchangeCallPartV14 CallPartSerializer
        {
            get { return (IExchangeCallPartV14)PartSerializer; }
        }

        private void Init()
        {
            m_CallPartData = new CallPartDataV14();
        }


        /// <summary>
        /// Visits every attribute of the CRef element. Each case is combined with &amp;=, so one
        /// bad attribute makes the result false while later attributes are still read. The reader
        /// moves back to the element only on success. After a failure it stays on the last
        /// attribute.
        /// </summary>
        private bool ReadAttributes()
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
                        case "DictId":
                                {
                                    isOk &= ReadAttributeCommentId();
                                }
                                break;
                        case "DisableENO":
                            {
                                isOk &= ReadAttributeDisableENO();
                            }
                            break;
                        case "Gate":
                            {
                                isOk &= ReadAttributeGate();
                            }
                            break;
                        case "UId":
                            {
                                // Combined with &= like the other attributes, so the position of
                                // UId among the attributes does not change the result.
                                isOk &= ReadeAttributeUId();
                            }
                            break;

                        //from CRefType
                        case "RefId":
                            {
                                int result;
                                // Int32.TryParse writes 0 on failure, and that value is still
                                // stored. RefId="12" stores 12. RefId="x" stores 0 and makes isOk
                                // false.
                                isOk &= Int32.TryParse(attributeValue, out result);
                                m_CallPartData.BlockInterfaceInfoIdentRefId = result;
                            }
                            break;

                        default:
                            {
                                isOk = false;
                                // The error is logged with CRef as the node and the unexpected
                                // attribute name.
                                LogPartError(ErrorKind.NotExpectedXMLAttribute, "CRef", attributeName);
                            }
                            break;
                    }
                } while (XmlReader.MoveToNextAttribute());
            }

            if (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return isOk;
        }

        /// <summary>
        /// Replaces the inherited negation reader. A non-empty PinName adds a pin connection.
        /// Otherwise ParaNum names a call-parameter connection, and ParaNum is null when that
        /// attribute is absent.
        /// </summary>
        protected override bool ReadNegated()
        {
            bool isOk = true;
            string pinName = XmlReader.GetAttribute("PinName");
            string paraNum = XmlReader.GetAttribute("ParaNum");
            // For example, PinName="en" adds ConnectionToPartDataV14 "en" even if ParaNum is also
            // present. PinName="" with ParaNum="2" adds a parameter connection named "2".
            if (!String.IsNullOrEmpty(pinName))    
            {
                PartData.NegatedConnections.Add(new ConnectionToPartDataV14
                {
                    ConnectionName = pinName
                });
            }
            else
            {
                var newConnectionInfo = new ConnectionToCallPartParameterDataV14
                {
                    ConnectionName = paraNum
                };

                PartData.NegatedConnections.Add(newConnectionInfo);
                
            }
            
            // Moves past the Negated element without looking at any child content.
            XmlReader.ReadAndMoveToContent();
            return isOk;
        }

        /// <summary>
        /// Returns false and logs NodeNotFound when the reader is not on a CRef element, compared
        /// case-insensitively. Otherwise it reads the attributes, then child elements in any order
        /// and number. It stops at the first failing child or the first non-element node.
        /// </summary>
        public override bool Read()
        {
            bool isNextNodeIncorrect = false;
            bool isOk = false;
            if (XmlReader.NodeType == System.Xml.XmlNodeType.Element && String.Compare(XmlReader.GetNodeName(), "CRef", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                isOk = true;
                isNextNodeIncorrect = true;
                isOk &= ReadAttributes();
                // An empty CRef has no end tag, so one advance is enough. The child loop and the
                // end-tag read apply only to the non-empty form.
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
                        switch (nodeName)
                        {
                            case "AutomaticTyped":
                                {
                                    isOk &= ReadAutomaticTyped();
                                }
                                break;
                            case "TemplateValue":
                                {
                                    isOk &= ReadTemplateValue();
                                }
                                break;
                            case "Equation":
                                {
                                    isOk &= ReadEquation(nodeName);
                                }
                                break;
                            case "Instance":
                                {
                                    isOk &= ReadInstance();
                                }
                                break;
                            case "CodeBlock":
                                {
                                    isOk &= ReadCodeBlock();
                                }
                                break;
                            case "Negated":
                                {
                                    isOk &= ReadNegated();
                                }
                                break;
                            case "AbsoluteReference":
                                {
                                    isOk &= ReadAbsoluteReference();
                                }
                                break;

                            default:
                                {
                                    isOk = false;
                                    LogPartError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                }
                                break;
                        }
                    }

                    // The end tag is read only on success. After a failure the reader stays where
                    // the failing child left it.
                    if (isOk)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }

            }
            // isNextNodeIncorrect turns true once the CRef element is found. So NodeNotFound means
            // a wrong start node, not a failure inside the element.
            if (!isNextNodeIncorrect)
            {
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }
            return isOk;

        }

        /// <summary>
        /// Follows the same shape as Read for an AbsoluteReference child. Attributes are read
        /// first, then only TemplateValue children are allowed, and any other child is logged and
        /// stops the loop.
        /// </summary>
        private bool ReadAbsoluteReference()
        {
            bool isNextNodeIncorrect = false;
            bool isOk = false;
            if (XmlReader.NodeType == System.Xml.XmlNodeType.Element && String.Compare(XmlReader.GetNodeName(), "AbsoluteReference", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                isOk = true;
                isNextNodeIncorrect = true;
                isOk &= ReadAbsoluteReferenceAttributes();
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

                        if (nodeName == "TemplateValue")
                        {
                            isOk &= ReadTemplateValue();
                        }
                        else
                        {
                            isOk = false;
                            LogPartError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                        }
                    }

                    if (isOk)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }

            }
            if (!isNextNodeIncorrect)
            {
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }
            return isOk;
        }

        /// <summary>
        /// Accepts DictString, which goes to the inherited comment-string reader, and DisplayName.
        /// Any other attribute is logged under the CRef node.
        /// </summary>
        private bool ReadAbsoluteReferenceAttributes()
        {
            bool isOk = true;

            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();

                    switch (attributeName)
                    {
                        case "DictString":
                            {
                                isOk &= ReadAttributeCommentString();
                            }
                            break;
                        case "DisplayName":
                            {
                                m_CallPartData.DisplayName = XmlReader.Value;
                            }
                            break;
                        default:
                            {
                                isOk = false;
                                LogPartError(ErrorKind.NotExpectedXMLAttribute, "CRef", attributeName);
                            }
                            break;
                    }
                } while (XmlReader.MoveToNextAttribute());
            }

            if (isOk && XmlReader.NodeType == System.Xml.XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return isOk;
        }

        private bool ReadCodeBlock()
        {
            bool isOk = true;
            // The nested reader is stored in m_Callee before it reads, so Flush still flushes it
            // when its Read fails. The callee object is registered with the serializer first.
            var reader = m_Callee = new ReferenceXmlReaderV14(CallPartSerializer.AddCalleeReference(), Dependency);
            isOk &= reader.Read("CodeBlock");
            return isOk;
        }


        private bool ReadInstance()
        {
            bool isOk = true;
            // Registers a new instance reference with the serializer. The reader is stored before
            // reading, so it is flushed whatever its Read returns.
            var reader = m_Instance = new ReferenceXmlReaderV14(CallPartSerializer.AddInstanceReference(), Dependency);
            isOk &= reader.Read("Instance");
            return isOk;
        }

        /// <summary>
        /// Both containers are checked for consistency first. Then the nested reference readers
        /// flush, before the call data and part data are copied. The &amp;= chain does not
        /// short-circuit, so every step runs even after an earlier one fails.
        /// </summary>
        bool IFlushDataV14.Flush()
        {
            bool isOk = true;
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();

            if (m_Instance != null)
            {
                isOk &= ((IFlushDataV14)m_Instance).Flush();
            }
            if (m_Callee != null)
            {
                isOk &= ((IFlushDataV14)m_Callee).Flush();
            }
            isOk &= m_CallPartData.CopyTo(CallPartSerializer);
            isOk &= PartData.CopyTo(PartSerializer);
            return isOk;
        }
    }
}
