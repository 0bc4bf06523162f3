/*
 * Reads one Part element into a PartDataV12 holder and later copies that holder to its exchange
 * part. Readers for CRef and LRef derive from it: they reuse the protected attribute and child
 * readers and may override Read, ReadNegated and ReadInvisible. Read checks the element name,
 * parses the six known attributes, then sends each child element to a reader. That reader either
 * appends to one of the holder's template or connection lists or replaces a single value
 * (equation, view info). Each child reader leaves the shared cursor on the content after its
 * element, which the dispatch loop relies on.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12
{
    /// <summary>
    /// XmlReader for a Part of the V12 format, and the base of the readers of call parts (CRef) and instruction parts
    /// (LRef): it reads the attributes and child elements all parts share (the same the V12 writer writes) into the
    /// common part data, and flushes them to the exchange interface.
    /// </summary>
    internal class PartXmlReaderV12 : IFlushDataV12
    {
        #region Fields
        private readonly IExchangePartV12 m_PartSerializer;
        private readonly IDependencyV12 m_Dependency;
        private readonly PartDataV12 m_PartData;
        #endregion

        #region Constructor
        public PartXmlReaderV12(IExchangePartV12 partSerializer, IDependencyV12 dependency)
        {
            m_PartSerializer = partSerializer ?? throw new ArgumentNullException(nameof(partSerializer));
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            // Defaults for the attributes the XML leaves out.
            m_PartData = new PartDataV12()
            {
                DisableENO = false,
                CommentId = 0,
                Layer = ElementLayer.Standard
            };
        }
        #endregion

        #region Properties
        protected IExchangePartV12 PartSerializer => m_PartSerializer;

        /// <summary>
        /// Derived readers write into the same holder that Flush copies.
        /// </summary>
        protected PartDataV12 PartData => m_PartData;

        protected IDependencyV12 Dependency => m_Dependency;

        protected XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Attributes
        /// <summary>
        /// These attribute helpers expect the cursor on the attribute. The numeric ones store 0 (or
        /// false) when parsing fails.
        /// </summary>
        protected bool ReadAttributeCommentId()
        {
            bool success = int.TryParse(XmlReader.Value, out int value);
            m_PartData.CommentId = value;
            return success;
        }

        protected bool ReadAttributeCommentString()
        {
            m_PartData.CommentString = XmlReader.Value;
            return true;
        }

        protected bool ReadAttributeDisableENO()
        {
            bool success = bool.TryParse(XmlReader.Value, out bool value);
            m_PartData.DisableENO = value;
            return success;
        }

        protected bool ReadAttributeGate()
        {
            m_PartData.Gate = XmlReader.Value;
            return true;
        }

        /// <summary>
        /// The UId stored here is the one that later part errors report.
        /// </summary>
        protected bool ReadeAttributeUId()
        {
            bool success = int.TryParse(XmlReader.Value, out int value);
            m_PartData.UId = value;
            return success;
        }

        /// <summary>
        /// Unlike the other helpers, a failed parse keeps the previous layer, which is Standard
        /// from the constructor.
        /// </summary>
        protected bool ReadAttributeLayer()
        {
            bool success = Enum.TryParse(XmlReader.Value, out ElementLayer layer);
            if (success)
            {
                m_PartData.Layer = layer;
            }
            return success;
        }

        /// <summary>
        /// DictId and DictString fill CommentId and CommentString. Every attribute is visited even
        /// after a failure.
        /// </summary>
        private bool ReadAttributes()
        {
            bool success = true;
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    switch (attributeName)
                    {
                        case "DictId":
                            success &= ReadAttributeCommentId();
                            break;
                        case "DictString":
                            success &= ReadAttributeCommentString();
                            break;
                        case "DisableENO":
                            success &= ReadAttributeDisableENO();
                            break;
                        case "Gate":
                            success &= ReadAttributeGate();
                            break;
                        case "UId":
                            success &= ReadeAttributeUId();
                            break;
                        case "Layer":
                            success &= ReadAttributeLayer();
                            break;
                        default:
                            success = false;
                            LogPartError(ErrorKind.NotExpectedXMLAttribute, "Part", attributeName);
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            // The cursor returns to the element only when every attribute was accepted.
            if (success && XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return success;
        }
        #endregion

        #region Child elements
        /// <summary>
        /// &lt;Cardinality Name="..." Value="2"/&gt;
        /// </summary>
        protected bool ReadCardinality()
        {
            // The entry is added even when Value fails to parse. For example, Value="x" logs
            // UnhandledValue and adds a cardinality of 0.
            string name = XmlReader.GetAttribute("Name");
            bool success = int.TryParse(XmlReader.GetAttribute("Value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int cardinality);
            if (!success)
            {
                LogPartError(ErrorKind.UnhandledValue, "Cardinality", "Value");
            }
            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV12() { Name = name, Cardinality = cardinality });
            SkipElement();
            return success;
        }

        /// <summary>
        /// &lt;DataType Name="..." Value="Int"/&gt;, or for an automatic type Value="???" IsAuto="true".
        /// </summary>
        protected bool ReadDataType(string xmlNodeName)
        {
            // A missing or blank IsAuto means not automatic. A bad IsAuto leaves isAuto false
            // after TryParse, so the Value text is used.
            bool success = true;
            string name = XmlReader.GetAttribute("Name");
            string value = XmlReader.GetAttribute("Value");
            string isAutoString = XmlReader.GetAttribute("IsAuto");
            bool isAuto = false;
            if (!string.IsNullOrWhiteSpace(isAutoString) && !bool.TryParse(isAutoString, out isAuto))
            {
                success = false;
                LogPartError(ErrorKind.UnhandledValue, xmlNodeName, "IsAuto");
            }
            // For an automatic type, the text "???" is used in place of Value when the type is
            // created.
            var type = SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Dependent, 0, isAuto ? "???" : value);
            m_PartData.TemplateTypes.Add(new TemplateTypeV12() { Name = name, Type = type, Auto = isAuto });
            SkipElement();
            return success;
        }

        /// <summary>
        /// &lt;Operation Name="..." Value="..."/&gt;
        /// </summary>
        protected bool ReadOperation()
        {
            // Both attributes are taken as they are, without checks, so this reader never fails.
            m_PartData.TemplateOperations.Add(new TemplateOperationV12() { Name = XmlReader.GetAttribute("Name"), Operation = XmlReader.GetAttribute("Value") });
            SkipElement();
            return true;
        }

        /// <summary>
        /// &lt;Equation Valid="true"&gt;text&lt;/Equation&gt;; the text is decoded as the writer encoded it. A later Equation
        /// replaces an earlier one.
        /// </summary>
        protected bool ReadEquation(string xmlNodeName)
        {
            // A missing or blank Valid counts as false. Without a text node right after the start
            // tag, the equation is stored as empty.
            bool success = true;
            string validString = XmlReader.GetAttribute("Valid");
            bool valid = false;
            if (!string.IsNullOrWhiteSpace(validString) && !bool.TryParse(validString, out valid))
            {
                success = false;
                LogPartError(ErrorKind.UnhandledValue, xmlNodeName, "Valid");
            }
            string value = string.Empty;
            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.ReadAndMoveToContent();
                if (XmlReader.NodeType == XmlNodeType.Text)
                {
                    value = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.DecodeString(XmlReader.Value);
                    XmlReader.ReadAndMoveToContent();
                }
                XmlReader.ReadEndElementAndMoveToContent();
            }
            m_PartData.Equation = new EquationContainerV12() { Equation = value, Valid = valid };
            return success;
        }

        /// <summary>
        /// &lt;ViewInfo Start="true" XPos=".." YPos=".." Height=".." Width=".."/&gt;; left out numbers are 0.
        /// </summary>
        protected bool ReadViewInfo()
        {
            // Each number that is present but unparsable clears success and yields 0. One
            // UnhandledValue is logged for the whole element, and the view info is stored anyway.
            bool success = true;
            var viewInfo = new ViewInfoDataV12();
            string start = XmlReader.GetAttribute("Start");
            if (start != null)
            {
                // Start is parsed only when present. A missing Start keeps the ViewInfoDataV12
                // default.
                success &= bool.TryParse(start, out bool startValue);
                viewInfo.Start = startValue;
            }
            viewInfo.XPos = ReadIntAttribute("XPos", ref success);
            viewInfo.YPos = ReadIntAttribute("YPos", ref success);
            viewInfo.Heigth = ReadIntAttribute("Height", ref success);
            viewInfo.Width = ReadIntAttribute("Width", ref success);
            if (!success)
            {
                LogPartError(ErrorKind.UnhandledValue, "ViewInfo", null);
            }
            m_PartData.ViewInfo = viewInfo;
            SkipElement();
            return success;
        }

        /// <summary>
        /// &lt;Negated PinName="..."/&gt;
        /// </summary>
        protected virtual bool ReadNegated()
        {
            return ReadConnection("Negated", m_PartData.NegatedConnections);
        }

        /// <summary>
        /// &lt;Invisible PinName="..."/&gt;
        /// </summary>
        protected virtual bool ReadInvisible()
        {
            return ReadConnection("Invisible", m_PartData.InvisibleConnections);
        }

        /// <summary>
        /// A missing or blank PinName adds no connection. The cursor advances with a single read,
        /// which steps past an empty &lt;Negated/&gt; or &lt;Invisible/&gt;.
        /// </summary>
        private bool ReadConnection(string xmlNodeName, System.Collections.Generic.IList<ConnectionToPartDataV12> connections)
        {
            bool success = true;
            string pinName = XmlReader.GetAttribute("PinName");
            if (string.IsNullOrWhiteSpace(pinName))
            {
                success = false;
                LogPartError(ErrorKind.UnhandledVariable, xmlNodeName, "PinName");
            }
            else
            {
                connections.Add(new ConnectionToPartDataV12() { ConnectionName = pinName });
            }
            XmlReader.ReadAndMoveToContent();
            return success;
        }

        /// <summary>
        /// A missing attribute gives 0 and leaves success unchanged. For example, XPos="12" gives
        /// 12, a missing XPos gives 0, and XPos="1.5" gives 0 and clears success.
        /// </summary>
        private int ReadIntAttribute(string attributeName, ref bool success)
        {
            string valueString = XmlReader.GetAttribute(attributeName);
            if (valueString == null)
            {
                return 0;
            }
            success &= int.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
            return value;
        }

        /// <summary>
        /// Moves past an element that holds nothing more to read.
        /// </summary>
        private void SkipElement()
        {
            // An empty element needs one read. A non-empty one is skipped together with its whole
            // subtree.
            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.SkipAndMoveToContent();
            }
        }

        /// <summary>
        /// The UId reported is the one parsed so far, so errors raised before the UId attribute
        /// carry whatever the holder held then.
        /// </summary>
        protected void LogPartError(ErrorKind commonErrorKind, string xMLNode, string xMLAttribute)
        {
            Dependency.ErrorFeedback.LogPartError(commonErrorKind,
                ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: PartData.UId, xMLNode: xMLNode, xMLAttribute: xMLAttribute,
                    lineNumber: XmlReader.GetLineNumber(), linePosition: XmlReader.GetLinePosition()));
        }
        #endregion

        #region Read and flush
        /// <summary>
        /// Reads a Part element; fails and logs NodeNotFound when the reader is not on one.
        /// </summary>
        public virtual bool Read()
        {
            // Both flags start false, so a call on any other node returns false. The name check
            // ignores case.
            bool success = false;
            bool foundNode = false;
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), "Part", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;
                success &= ReadAttributes();
                if (XmlReader.IsEmptyElement)
                {
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();
                    // Reading stops at the first failing child. The end tag is then not read, and
                    // the cursor stays where that child left it.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();
                        switch (nodeName)
                        {
                            case "Cardinality":
                                success &= ReadCardinality();
                                break;
                            case "DataType":
                                success &= ReadDataType(nodeName);
                                break;
                            case "Operation":
                                success &= ReadOperation();
                                break;
                            case "Equation":
                                success &= ReadEquation(nodeName);
                                break;
                            case "ViewInfo":
                                success &= ReadViewInfo();
                                break;
                            case "Negated":
                                success &= ReadNegated();
                                break;
                            case "Invisible":
                                success &= ReadInvisible();
                                break;
                            // An unknown child is logged and not skipped. The loop ends on it.
                            default:
                                success = false;
                                LogPartError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                break;
                        }
                    }
                    if (success)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }
            if (!foundNode)
            {
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }
            return success;
        }

        /// <summary>
        /// Consistency is checked before the copy. The return value is the copy's result alone.
        /// </summary>
        bool IFlushDataV12.Flush()
        {
            m_PartData.CheckConsistency(true);
            return m_PartData.CopyTo(m_PartSerializer);
        }
        #endregion
    }
}
