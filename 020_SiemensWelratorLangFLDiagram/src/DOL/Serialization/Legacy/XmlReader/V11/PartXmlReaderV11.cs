/*
 * Reads one V11 Part element from the shared reader access into a `PartDataV11`, and later hands
 * that data to the exchange interface. `ReadElement` drives the read. It checks that the cursor is
 * on the named element. It reads every attribute, trying `TryReadCommonAttribute` first and then
 * the caller's delegate. It then walks the children, trying `TryReadCommonChild` first and then
 * the caller's delegate. Derived readers pass their own delegates to add attributes and children
 * of their part kind. Each child reader records into the protected `PartData` and must leave the
 * cursor past its element. Problems go to the error feedback through `LogPartError`. `Flush` runs
 * only after `Read` and copies the collected data out.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// XmlReader for a Part of the V11 format, and the base of the readers of call parts (CRef) and instruction parts
    /// (LRef): it reads the attributes and child elements all parts share (the same the V11 writer writes: templates
    /// as Template elements with an IntValue or a StringValue, operations inside Operations) into the common part
    /// data, and flushes them to the exchange interface.
    /// </summary>
    internal class PartXmlReaderV11 : IFlushDataV11
    {
        #region Fields
        private readonly IExchangePartV11 m_PartSerializer;
        private readonly IDependencyV11 m_Dependency;
        private readonly PartDataV11 m_PartData;
        #endregion

        #region Constructor
        public PartXmlReaderV11(IExchangePartV11 partSerializer, IDependencyV11 dependency)
        {
            m_PartSerializer = partSerializer ?? throw new ArgumentNullException(nameof(partSerializer));
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            // Defaults for the attributes the V11 writer leaves out.
            m_PartData = new PartDataV11()
            {
                DisableENO = false,
                CommentId = 0,
                Layer = ElementLayer.Normal
            };
        }
        #endregion

        #region Properties
        protected IExchangePartV11 PartSerializer => m_PartSerializer;

        protected PartDataV11 PartData => m_PartData;

        protected IDependencyV11 Dependency => m_Dependency;

        /// <summary>
        /// Every read and every logged position goes through the reader access held by the
        /// dependency, so this class and derived readers move one and the same cursor.
        /// </summary>
        protected XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Attributes
        /// <summary>
        /// Reads the attributes every part kind has; false for any other name.
        /// </summary>
        protected bool TryReadCommonAttribute(string attributeName, ref bool success)
        {
            // The cursor stands on the attribute at this point, so Value is that attribute's text.
            string valueString = XmlReader.Value;
            switch (attributeName)
            {
                case XmlStringsV11.Attributes.UId:
                    {
                        // Parsed with the current culture. A value such as "abc" stores 0 and
                        // clears success, yet still returns true, so a bad value is not also
                        // reported as an unexpected attribute.
                        success &= int.TryParse(valueString, out int value);
                        m_PartData.UId = value;
                    }
                    return true;
                case XmlStringsV11.Attributes.CommentId:
                    {
                        success &= int.TryParse(valueString, out int value);
                        m_PartData.CommentId = value;
                    }
                    return true;
                case XmlStringsV11.Attributes.CommentString:
                    m_PartData.CommentString = valueString;
                    return true;
                case XmlStringsV11.Attributes.Layer:
                    {
                        // A name that is not an ElementLayer member stores the enum's default
                        // value and clears success.
                        success &= Enum.TryParse(valueString, out ElementLayer value);
                        m_PartData.Layer = value;
                    }
                    return true;
                case XmlStringsV11.Attributes.DisableENO:
                    {
                        success &= bool.TryParse(valueString, out bool value);
                        m_PartData.DisableENO = value;
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the attributes of the element; <paramref name="readAttribute"/> takes the ones
        /// of the part kind, the rest are logged as not expected.
        /// </summary>
        protected bool ReadAttributes(string xmlNodeName, Func<string, string, bool> readAttribute)
        {
            bool success = true;
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    // The common names are tried first, so the part kind's delegate never sees
                    // them. An attribute neither side takes is logged and the loop goes on, so
                    // every unexpected attribute of the element gets its own log entry.
                    if (!TryReadCommonAttribute(attributeName, ref success) && !readAttribute(attributeName, XmlReader.Value))
                    {
                        success = false;
                        LogPartError(ErrorKind.NotExpectedXMLAttribute, xmlNodeName, attributeName);
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            // After the loop the cursor is on the last attribute. Moving back to the element lets
            // `IsEmptyElement` and the following read apply to the element. Without attributes,
            // `MoveToFirstAttribute` fails and the cursor is still on the element.
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return success;
        }
        #endregion

        #region Child elements
        /// <summary>
        /// &lt;Template Name=".." IntValue=".."/&gt; for a cardinality or &lt;Template Name=".." StringValue=".."/&gt;
        /// for a data type.
        /// </summary>
        protected bool ReadTemplate()
        {
            bool success = true;
            // These lookups read attributes by name without moving the cursor off the Template
            // element.
            string name = XmlReader.GetAttribute(XmlStringsV11.Attributes.Name);
            string intValue = XmlReader.GetAttribute(XmlStringsV11.Attributes.IntValue);
            string stringValue = XmlReader.GetAttribute(XmlStringsV11.Attributes.StringValue);
            var template = new TemplateCardOrTypeV11() { Name = name };
            // IntValue wins when both are present. The string value is taken only when no IntValue
            // exists, and a Template with neither attribute fails.
            if (intValue != null)
            {
                // Invariant culture: "-3" gives -3, while "1.5" or "" fails and leaves 0.
                success &= int.TryParse(intValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
                template.IntValue = value;
            }
            else if (stringValue != null)
            {
                template.StringValue = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.DecodeString(stringValue);
            }
            else
            {
                success = false;
            }
            // A missing or empty Name fails too. A single UnhandledValue entry, naming no
            // attribute, covers every cause.
            if (!success || string.IsNullOrEmpty(name))
            {
                success = false;
                LogPartError(ErrorKind.UnhandledValue, XmlStringsV11.Nodes.Template, null);
            }
            // The template is added whether or not the element was valid, so the list keeps one
            // entry per Template element in document order.
            m_PartData.TemplateCardOrType.Add(template);
            SkipElement();
            return success;
        }

        /// <summary>
        /// &lt;Operations&gt;&lt;Operation Name=".." PinName=".."/&gt;...&lt;/Operations&gt;
        /// </summary>
        protected bool ReadOperations()
        {
            bool success = true;
            // Must be taken before the read, which moves the cursor off the start tag.
            bool isEmpty = XmlReader.IsEmptyElement;
            XmlReader.ReadAndMoveToContent();
            if (!isEmpty)
            {
                // The loop stops at the first element that is not an Operation. The end tag is
                // consumed only when all children were Operations, so on failure the cursor stays
                // on the unexpected node.
                while (success && XmlReader.NodeType == XmlNodeType.Element)
                {
                    string nodeName = XmlReader.GetNodeName();
                    if (nodeName == XmlStringsV11.Nodes.Operation)
                    {
                        string name = XmlReader.GetAttribute(XmlStringsV11.Attributes.Name);
                        // The operation name is decoded and a missing name stays null, while
                        // PinName is kept exactly as written.
                        m_PartData.TemplateOperation.Add(new TemplateOperationV11()
                        {
                            Name = name == null ? null : Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.DecodeString(name),
                            PinName = XmlReader.GetAttribute(XmlStringsV11.Attributes.PinName)
                        });
                        SkipElement();
                    }
                    else
                    {
                        success = false;
                        LogPartError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                    }
                }
                if (success)
                {
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            return success;
        }

        /// <summary>
        /// &lt;Equation Valid="true"&gt;text&lt;/Equation&gt;
        /// </summary>
        protected bool ReadEquation()
        {
            bool success = true;
            string validString = XmlReader.GetAttribute(XmlStringsV11.Attributes.Valid);
            bool valid = false;
            // A missing or blank Valid means false without error. A value such as "yes" logs
            // UnhandledValue and also leaves false.
            if (!string.IsNullOrWhiteSpace(validString) && !bool.TryParse(validString, out valid))
            {
                success = false;
                LogPartError(ErrorKind.UnhandledValue, XmlStringsV11.Nodes.Equation, XmlStringsV11.Attributes.Valid);
            }
            string value = string.Empty;
            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.ReadAndMoveToContent();
                // Only a Text node is taken as content, so `<Equation></Equation>` yields the
                // empty string.
                if (XmlReader.NodeType == XmlNodeType.Text)
                {
                    value = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.DecodeString(XmlReader.Value);
                    XmlReader.ReadAndMoveToContent();
                }
                XmlReader.ReadEndElementAndMoveToContent();
            }
            // Set even when Valid was bad. A later Equation element replaces this one.
            m_PartData.Equation = new EquationContainerV11() { Equation = value, Valid = valid };
            return success;
        }

        /// <summary>
        /// &lt;ViewInfo Start="true" XPos=".." YPos=".." Height=".." Width=".."/&gt;; left out numbers are 0.
        /// </summary>
        protected bool ReadViewInfo()
        {
            bool success = true;
            var viewInfo = new ViewInfoDataV11();
            string start = XmlReader.GetAttribute(XmlStringsV11.Attributes.Start);
            // Start is left at its default unless the attribute exists.
            if (start != null)
            {
                success &= bool.TryParse(start, out bool startValue);
                viewInfo.Start = startValue;
            }
            // A missing coordinate is 0 without failure. For example, `XPos="12"` gives 12 and
            // `XPos=""` fails.
            viewInfo.XPos = ReadIntAttribute(XmlStringsV11.Attributes.XPos, ref success);
            viewInfo.YPos = ReadIntAttribute(XmlStringsV11.Attributes.YPos, ref success);
            viewInfo.Heigth = ReadIntAttribute(XmlStringsV11.Attributes.Heigth, ref success);
            viewInfo.Width = ReadIntAttribute(XmlStringsV11.Attributes.Width, ref success);
            // One log entry covers any bad number or flag on the element.
            if (!success)
            {
                LogPartError(ErrorKind.UnhandledValue, XmlStringsV11.Nodes.ViewInfo, null);
            }
            m_PartData.ViewInfo = viewInfo;
            SkipElement();
            return success;
        }

        /// <summary>
        /// &lt;Negated PinName=".."/&gt;, or &lt;Negated ParaNum=".."/&gt; for a parameter of a call.
        /// </summary>
        protected bool ReadNegated()
        {
            return ReadConnection(XmlStringsV11.Nodes.Negated, m_PartData.NegatedConnections);
        }

        /// <summary>
        /// &lt;Invisible PinName=".."/&gt;, or &lt;Invisible ParaNum=".."/&gt; for a parameter of a call.
        /// </summary>
        protected bool ReadInvisible()
        {
            return ReadConnection(XmlStringsV11.Nodes.Invisible, m_PartData.InvisibleConnections);
        }

        /// <summary>
        /// A non-blank PinName wins over ParaNum. A ParaNum becomes a call-parameter connection
        /// whose name is the number as text. A blank or missing pair logs UnhandledVariable, naming
        /// PinName. The cursor is moved past the element in every case.
        /// </summary>
        private bool ReadConnection(string xmlNodeName, System.Collections.Generic.IList<ConnectionToPartDataV11> connections)
        {
            bool success = true;
            string pinName = XmlReader.GetAttribute(XmlStringsV11.Attributes.PinName);
            string paraNum = XmlReader.GetAttribute(XmlStringsV11.Attributes.ParaNum);
            if (!string.IsNullOrWhiteSpace(pinName))
            {
                connections.Add(new ConnectionToPartDataV11() { ConnectionName = pinName });
            }
            else if (!string.IsNullOrWhiteSpace(paraNum))
            {
                connections.Add(new ConnectionToCallPartParameterDataV11() { ConnectionName = paraNum });
            }
            else
            {
                success = false;
                LogPartError(ErrorKind.UnhandledVariable, xmlNodeName, XmlStringsV11.Attributes.PinName);
            }
            SkipElement();
            return success;
        }

        /// <summary>
        /// Reads a child element every part kind may have; false for any other name.
        /// </summary>
        protected bool TryReadCommonChild(string nodeName, ref bool success)
        {
            // Each case's reader moves the cursor past its element. Returning false here lets the
            // part kind's delegate try the name next.
            switch (nodeName)
            {
                case XmlStringsV11.Nodes.Template:
                    success &= ReadTemplate();
                    return true;
                case XmlStringsV11.Nodes.Operations:
                    success &= ReadOperations();
                    return true;
                case XmlStringsV11.Nodes.Equation:
                    success &= ReadEquation();
                    return true;
                case XmlStringsV11.Nodes.ViewInfo:
                    success &= ReadViewInfo();
                    return true;
                case XmlStringsV11.Nodes.Negated:
                    success &= ReadNegated();
                    return true;
                case XmlStringsV11.Nodes.Invisible:
                    success &= ReadInvisible();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the element <paramref name="xmlNodeName"/>: its attributes, then its children;
        /// fails and logs NodeNotFound when the reader is not on one.
        /// </summary>
        protected bool ReadElement(string xmlNodeName, Func<string, string, bool> readAttribute, Func<string, bool> readChild)
        {
            bool success = false;
            bool foundNode = false;
            // The name comparison ignores case, so "part" also matches Part. Any other node counts
            // as not found.
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), xmlNodeName, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;
                // A failed attribute sets success to false, so the child loop below does not run,
                // although the start tag is still read past.
                success &= ReadAttributes(xmlNodeName, readAttribute);
                bool isEmpty = XmlReader.IsEmptyElement;
                XmlReader.ReadAndMoveToContent();
                if (!isEmpty)
                {
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();
                        // A `readChild` delegate that returns true must move the cursor past the
                        // element. Otherwise the loop meets the same node again.
                        if (!TryReadCommonChild(nodeName, ref success) && !readChild(nodeName))
                        {
                            success = false;
                            LogPartError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                        }
                    }
                    // On failure the end tag is left unread and the cursor stays at the failing
                    // child.
                    if (success)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }
            if (!foundNode)
            {
                // NodeNotFound carries no node or attribute name, only the UId read so far and the
                // cursor position.
                LogPartError(ErrorKind.NodeNotFound, null, null);
            }
            return success;
        }

        /// <summary>
        /// Invariant-culture parse of an optional attribute. A null lookup returns 0 and leaves
        /// success alone, while a bad value returns 0 and clears it.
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
        protected void SkipElement()
        {
            // An empty element is left with one read. Otherwise the skip passes over its whole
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

        protected void LogPartError(ErrorKind commonErrorKind, string xMLNode, string xMLAttribute)
        {
            // The UId is taken at log time. Attributes are read before children, so child errors
            // carry the part's UId, while errors raised before the UId attribute carry whatever
            // UId holds then.
            Dependency.ErrorFeedback.LogPartError(commonErrorKind,
                ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: PartData.UId, xMLNode: xMLNode, xMLAttribute: xMLAttribute,
                    lineNumber: XmlReader.GetLineNumber(), linePosition: XmlReader.GetLinePosition()));
        }
        #endregion

        #region Read and flush
        /// <summary>
        /// Reads a Part element, which also carries the Gate attribute.
        /// </summary>
        public virtual bool Read()
        {
            // Gate is stored as written. No extra child is accepted, because the child delegate
            // always returns false.
            return ReadElement(XmlStringsV11.Nodes.Part,
                (attributeName, value) =>
                {
                    if (attributeName != XmlStringsV11.Attributes.Gate)
                    {
                        return false;
                    }
                    m_PartData.Gate = value;
                    return true;
                },
                nodeName => false);
        }

        /// <summary>
        /// The explicit interface member calls the protected virtual one, so derived readers can
        /// extend flushing by overriding `Flush`.
        /// </summary>
        bool IFlushDataV11.Flush()
        {
            return Flush();
        }

        protected virtual bool Flush()
        {
            // The consistency check runs on the data before it is copied, and the copy's result is
            // the flush result.
            m_PartData.CheckConsistency(true);
            return m_PartData.CopyTo(m_PartSerializer);
        }
        #endregion
    }
}
