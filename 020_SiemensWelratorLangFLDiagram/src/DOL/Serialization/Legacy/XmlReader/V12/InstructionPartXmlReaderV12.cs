/*
 * Reads one legacy version 12 "LRef" XML element into instruction data and writes it out to an
 * exchange serializer in a second step. Read checks that the reader is on an LRef element. It
 * takes the element's attributes first, then walks its child elements until the closing tag,
 * sending shared child nodes to base class readers and an ORef child to a nested reference reader.
 * Flush must come after Read. It checks the gathered data, flushes the nested reader first, and
 * then copies the instruction data before the base part data.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12
{
    internal class InstructionPartXmlReaderV12 : PartXmlReaderV12, IFlushDataV12
    {
        /// <summary>
        /// Holds the instruction-specific values while Read runs and is copied to the serializer
        /// only in Flush.
        /// </summary>
        private InstructionPartDataV12 m_InstructionPartData;
        /// <summary>
        /// Nested reader for an ORef child, null if none was read; when several ORef children
        /// appear, only the last reader is kept and flushed.
        /// </summary>
        private ReferenceXmlReaderV12 m_Instance;

        #region lifecycle
        /// <summary>
        /// Init runs in the constructor so the EN and ENO defaults exist before any attribute can
        /// override them.
        /// </summary>
        public InstructionPartXmlReaderV12(IExchangeInstructionPartV12 instructionPartSerializer, IDependencyV12 dependency)
            : base(instructionPartSerializer, dependency)
        {
            Init();
        }

        #endregion lifecycle

        #region properties

        /// <summary>
        /// The cast works only when the base class's PartSerializer is the instruction serializer
        /// given to the constructor.
        /// </summary>
        private IExchangeInstructionPartV12 InstructionPartSerializer => (IExchangeInstructionPartV12) PartSerializer;

        #endregion properties

        #region initialization

        /// <summary>
        /// initialize the member fields
        /// </summary>
        private void Init()
        {
            // Both pins default to displayed, so an LRef without EN or ENO attributes shows both
            // pins.
            m_InstructionPartData = new InstructionPartDataV12
            {
                IsEnPinDisplayed = true,
                IsEnoPinDisplayed = true
            };
        }

        #endregion initialization

        #region methods

        /// <summary>
        /// Read readable attributes of current node and add it to the part's attribute list.
        /// </summary>
        private bool ReadAttributes()
        {
            // Combined with &= for every attribute, so a bad attribute marks the result false
            // without stopping the loop over the remaining attributes.
            bool successfullyAllConverted = true;

            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    switch (attributeName)
                    {
                        case "DictId":
                            successfullyAllConverted &= ReadAttributeCommentId();

                            break;

                        case "DictString":
                            successfullyAllConverted &= ReadAttributeCommentString();
                            break;

                        case "DisableENO":
                            successfullyAllConverted &= ReadAttributeDisableENO();
                            break;

                        case "Gate":
                            successfullyAllConverted &= ReadAttributeGate();
                            break;

                        case "UId":
                            successfullyAllConverted &= ReadeAttributeUId();
                            break;

                        case "Layer":
                            successfullyAllConverted &= ReadAttributeLayer();
                            break;

                        case "RefId":
                            string refid = XmlReader.Value;
                            // If parsing fails, val is 0 and is still stored as the reference id,
                            // with the result marked false.
                            successfullyAllConverted &= Int32.TryParse(refid, out int val);
                            m_InstructionPartData.InstructionIdentRefId = val;
                            break;

                        case "EN":
                            string isEnPinNotOmitted = XmlReader.Value;
                            // Boolean.TryParse ignores case, so "True" and "false" parse, but "1"
                            // fails and stores false.
                            successfullyAllConverted &= Boolean.TryParse(isEnPinNotOmitted, out bool isEnPin);
                            m_InstructionPartData.IsEnPinDisplayed = isEnPin;
                            break;

                        case "ENO":
                            string isEnoPinNotOmitted = XmlReader.Value;
                            successfullyAllConverted &= Boolean.TryParse(isEnoPinNotOmitted, out bool isEno);
                            m_InstructionPartData.IsEnoPinDisplayed = isEno;
                            break;

                        case "Name":
                            // Stored as given, with no check, so this attribute never affects the
                            // result.
                            m_InstructionPartData.Name = XmlReader.Value;
                            break;


                        default:
                            successfullyAllConverted = false;
                            // Any attribute not listed above fails the read and is logged against
                            // the node name LRef.
                            LogPartError(ErrorKind.NotExpectedXMLAttribute, "LRef", attributeName);
                            break;
                    }
                } while (XmlReader.MoveToNextAttribute());
            }

            // The reader goes back to the element only on success, so after a failed attribute it
            // stays on the last attribute.
            if (successfullyAllConverted && XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return successfullyAllConverted;
        }

        #region IXMLConverter Member

        public override bool Read()
        {
            bool successfullyConverted = false;
            bool nodeFound = false;

            // The node name check ignores case, but the child element names below must match
            // exactly.
            if (XmlReader.NodeType == XmlNodeType.Element && 
                string.Compare(XmlReader.GetNodeName(), "LRef", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                successfullyConverted = true;
                nodeFound = true;

                successfullyConverted &= ReadAttributes();

                // An empty LRef has no children or end tag, so one advance moves straight past it.
                if (XmlReader.IsEmptyElement)
                {
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();

                    // The loop stops at the first non-element node, normally LRef's end tag, or as
                    // soon as a child fails.
                    while (successfullyConverted && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();

                        switch (nodeName)
                        {
                            case "Cardinality":
                                successfullyConverted &= ReadCardinality();
                                break;

                            case "DataType":
                                successfullyConverted &= ReadDataType(nodeName);
                                break;
#pragma warning disable CS0618 // Type oder Element ist veraltet
                            case "Operation":
                                successfullyConverted &= ReadOperation();
                                break;
#pragma warning restore CS0618 // Type oder Element ist veraltet
                            case "Equation":
                                // Because the loop runs only while successfullyConverted is true,
                                // plain assignment here gives the same result as &=.
                                successfullyConverted = ReadEquation(nodeName);
                                break;
                            case "ORef":
                                // The serializer creates a new instance reference slot for each
                                // ORef, and the nested reader fills it when it is flushed.
                                m_Instance = new ReferenceXmlReaderV12(InstructionPartSerializer.AddInstanceReference(), Dependency);
                                successfullyConverted &= m_Instance.Read();
                                break;

                            case "ViewInfo":
                                successfullyConverted &= ReadViewInfo();
                                break;

                            case "Negated":
                                successfullyConverted &= ReadNegated();
                                break;

                            case "Invisible":
                                successfullyConverted &= ReadInvisible();
                                break;

                            default:
                                // An unknown child ends the loop, and the end tag is not consumed.
                                successfullyConverted = false;
                                LogPartError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                break;
                        }
                    }

                    if (successfullyConverted)
                    {
                        // The end tag is consumed only on success, so after a failure the reader
                        // stays on the node that failed.
                        XmlReader.ReadEndElementAndMoveToContent(); // now current node must be end of LRef
                    }
                }
            }

            if (!nodeFound)
            {
                // The failure is logged only when the current node is not an LRef element;
                // failures inside LRef are reported by the readers that hit them.
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }
            return successfullyConverted;
        }
        #endregion

        bool IFlushDataV12.Flush()
        {
            // Every step below still runs after an earlier failure, and the results are ANDed into
            // one.
            bool successfullyConverted = true;

            PartData.CheckConsistency(false);
            m_InstructionPartData.CheckConsistency();

            // first start flush of instance because name of instruction could be set within.
            if (m_Instance != null)
            {
                successfullyConverted &= ((IFlushDataV12)m_Instance).Flush();
            }

            // Instruction data is copied before the base part data, and after the instance flush.
            successfullyConverted &= m_InstructionPartData.CopyTo(InstructionPartSerializer);

            successfullyConverted &= PartData.CopyTo(PartSerializer);

            return successfullyConverted;
        }

        #endregion methods
    }
}
