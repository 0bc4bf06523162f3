/*
 * Reads one LRef element into an InstructionPartDataV14 container and the inherited part data,
 * then copies both into the instruction-part serializer on Flush. Read checks the start element
 * and reads its attributes, which include the instruction RefId and the EN/ENO pin visibility. It
 * then sends the child elements (AutomaticTyped, AbsoluteReference, Equation, Instance and
 * Negated) to their readers until one fails or a non-element node is reached. An Instance child is
 * read by a nested ReferenceXmlReaderV14 kept in a field, so Flush can flush it before copying the
 * containers.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
   
    /// <summary>
    /// Nothing is reset between calls to Read, so each instance is meant for one LRef element,
    /// followed by one Flush.
    /// </summary>
    internal class InstructionPartXmlReaderV14 : PartXmlReaderV14, IFlushDataV14
    {
         
        /// <summary>
        /// Holds the instruction-specific values: RefId, EN/ENO visibility and the Name from
        /// AbsoluteReference. They are copied to the serializer only in Flush.
        /// </summary>
        private InstructionPartDataV14 m_InstructionPartData;
        /// <summary>
        /// Stays null when no Instance child was read. A later Instance child replaces the stored
        /// reader, so only the last one is flushed.
        /// </summary>
        private ReferenceXmlReaderV14 m_Instance;

        public InstructionPartXmlReaderV14(IExchangeInstructionPartV14 instructionPartSerializer, IDependencyXmlReaderV14 dependency)
            :base(instructionPartSerializer, dependency)
        {
            Init();
        }

        private IExchangeInstructionPartV14 InstructionPartSerializer
        {
            // Casts the base PartSerializer back to the instruction-part interface that the
            // constructor passed to the base.
            get { return (IExchangeInstructionPartV14) PartSerializer; }
        }

        private void Init()
        {
            // Both pins default to displayed, so a missing EN or ENO attribute leaves them shown.
            // Only an explicit attribute changes them.
            m_InstructionPartData = new InstructionPartDataV14()
            {
                IsEnPinDisplayed = true,
                 
                IsEnoPinDisplayed = true,

            };
        }


        /// <summary>
        /// Visits every attribute of the LRef element and combines each result with &amp;=, so
        /// later attributes are read after a failure. Unknown attributes are logged under LRef. The
        /// reader moves back to the element only when every attribute succeeded.
        /// </summary>
        private bool ReadAttributes()
        {
            bool isOk = true;

            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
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
                                // Combined with &=, so an earlier attribute failure in the same
                                // element is kept whatever the attribute order.
                                isOk &= ReadeAttributeUId();
                            }
                            break;

                        //from LRefType
                        case "RefId":
                            {
                                string attributeValue = XmlReader.Value;
                                int result;
                                // A failed parse stores 0. RefId="7" stores 7, while RefId=""
                                // stores 0 and makes isOk false.
                                isOk &= Int32.TryParse(attributeValue, out result);
                                m_InstructionPartData.InstructionIdentRefId = result;
                            }
                            break;
                        case "EN":
                            {
                                string attributeValue = XmlReader.Value;
                                bool value;
                                // bool.TryParse accepts "true" or "False" in any letter case.
                                // EN="1" or EN="yes" fails and stores false, so the pin becomes
                                // hidden and isOk becomes false.
                                isOk &= bool.TryParse(attributeValue, out value);
                                m_InstructionPartData.IsEnPinDisplayed = value;
                            }
                            break;
                        case "ENO":
                            {
                                string attributeValue = XmlReader.Value;
                                bool value;
                                isOk &= bool.TryParse(attributeValue, out value);
                                // ENO follows the same rule as EN: a value that does not parse
                                // hides the ENO pin and fails the read.
                                m_InstructionPartData.IsEnoPinDisplayed = value;
                            }
                            break;

                        default:
                            {
                                isOk = false;
                                LogPartError(ErrorKind.NotExpectedXMLAttribute, "LRef", attributeName);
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
        /// Logs NodeNotFound and returns false when the reader is not on an LRef element, compared
        /// case-insensitively. Otherwise it reads the attributes, then any sequence of the allowed
        /// children, stopping at the first failing child or the first non-element node.
        /// </summary>
        public override bool Read()
        {
            bool isNextNodeIncorrect = false;
            bool isOk = false;
            if (XmlReader.NodeType == System.Xml.XmlNodeType.Element && String.Compare(XmlReader.GetNodeName(), "LRef", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                isOk = true;
                isNextNodeIncorrect = true;
                isOk &= ReadAttributes();
                // An empty LRef is passed over in one step. Only the non-empty form enters the
                // child loop and reads an end tag.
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
                            case "AbsoluteReference":
                                {
                                    isOk &= ReadAbsoluteReference();                                    
                                }
                                break;
                            case "Equation":
                                {
                                        isOk = ReadEquation(nodeName);
                                    
                                }
                                break;
                            case "Instance":
                                {
                                    // Registers an instance reference with the serializer and
                                    // stores the reader before it reads, so Flush includes it even
                                    // when its Read fails.
                                    var reader = m_Instance = new ReferenceXmlReaderV14(InstructionPartSerializer.AddInstanceReference(),Dependency);
                                    isOk &= reader.Read("Instance");     
                                }
                                break;
                            case "Negated":
                                {
                                    // Negated uses the inherited ReadNegated, because this class
                                    // does not replace it.
                                    isOk &= ReadNegated();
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

                    // The end tag is read only on success. After a failure the reader is left
                    // where the failing child stopped.
                    if (isOk)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }

            }
            // isNextNodeIncorrect is set once LRef is found, so NodeNotFound is logged only when
            // the start node is wrong.
            if (!isNextNodeIncorrect)
            {
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }
            return isOk;

        }

        /// <summary>
        /// Reads an AbsoluteReference child. Its attributes come first, then only TemplateValue
        /// children are accepted. Anything else is logged and stops the loop with the end tag
        /// unread.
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
        /// Accepts DictString, passed to the inherited comment-string reader, and Name, which is
        /// stored in the instruction data. Other attributes are logged under LRef.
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
                        case "Name":
                            {
                                m_InstructionPartData.Name = XmlReader.Value;
                            }
                            break;

                        default:
                            {
                                isOk = false;
                                LogPartError(ErrorKind.NotExpectedXMLAttribute, "LRef", attributeName);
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
        /// Consistency checks run before anything is copied. The nested instance reader flushes
        /// before the instruction data and the part data are copied. Because &amp;= does not
        /// short-circuit, every copy is tried even after a failure.
        /// </summary>
        bool IFlushDataV14.Flush()
        {
            bool isOk = true;
            PartData.CheckConsistency(false);
            m_InstructionPartData.CheckConsistency();

            if (m_Instance != null)
            {
                isOk &= ((IFlushDataV14)m_Instance).Flush();
            }
            isOk &= m_InstructionPartData.CopyTo(InstructionPartSerializer);
            isOk &= PartData.CopyTo(PartSerializer);
            return isOk;
        }
    }
}
