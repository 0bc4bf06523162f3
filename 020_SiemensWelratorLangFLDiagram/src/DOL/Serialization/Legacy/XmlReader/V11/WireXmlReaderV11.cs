/*
 * Reads one V11 Wire element into a `WireDataV11` through the shared reader access, and later
 * copies it to the exchange interface. `Read` checks that the cursor is on a Wire and parses UId
 * and Layer. It then dispatches each child by name. A Powerrail marks the wire as a powerline.
 * PCon and CCon add part connections, OCon adds an operand connection, and Openbranch adds a fixed
 * part connection. ViewInfo sets the view data. Connections are kept in document order. The child
 * loop stops at the first failure. Errors go to the wire error feedback with the wire's UId and
 * the cursor position.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// XmlReader for a Wire of the V11 format: it reads what the V11 writer writes (the UId and
    /// Layer attributes, a Powerrail, the PCon, OCon and CCon connections, an Openbranch and the
    /// ViewInfo) into the wire data, and flushes it to the exchange interface.
    /// </summary>
    internal class WireXmlReaderV11 : IFlushDataV11
    {
        #region Fields
        private readonly IExchangeWireV11 m_WireSerializer;
        private readonly IDependencyV11 m_Dependency;
        private readonly WireDataV11 m_WireData;
        #endregion

        #region Constructor
        public WireXmlReaderV11(IExchangeWireV11 wireSerializer, IDependencyV11 dependency)
        {
            m_WireSerializer = wireSerializer ?? throw new ArgumentNullException(nameof(wireSerializer));
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            // A wire without Powerrail is no powerline; the writer leaves the layer out when it is Background.
            m_WireData = new WireDataV11()
            {
                IsPowerline = false,
                Layer = ElementLayer.Background
            };
        }
        #endregion

        #region Properties
        private XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Read
        /// <summary>
        /// Only UId and Layer are accepted. Each other attribute clears success and is logged
        /// against Wire.
        /// </summary>
        private bool ReadAttributes()
        {
            bool success = true;
            if (XmlReader.MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = XmlReader.GetAttributeName();
                    string valueString = XmlReader.Value;
                    switch (attributeName)
                    {
                        case XmlStringsV11.Attributes.UId:
                            {
                                // A value that is not an integer stores 0 and clears success.
                                success &= int.TryParse(valueString, out int value);
                                m_WireData.UId = value;
                            }
                            break;
                        case XmlStringsV11.Attributes.Layer:
                            {
                                success &= Enum.TryParse(valueString, out ElementLayer value);
                                m_WireData.Layer = value;
                            }
                            break;
                        default:
                            success = false;
                            LogWireError(ErrorKind.NotExpectedXMLAttribute, XmlStringsV11.Nodes.Wire, attributeName);
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                // Puts the cursor back on the Wire element so the emptiness test in `Read` sees
                // the element, not its last attribute.
                XmlReader.MoveToElement();
            }
            return success;
        }

        /// <summary>
        /// PCon and CCon carry the part's UId, the pin (PinName) or parameter number (ParaNum) and
        /// the comment (DictId, DictString); a missing comment id is 0.
        /// </summary>
        private bool ReadPartConnection(ConnectionToPartDataV11 connection, string nameAttribute)
        {
            // A missing UId makes the parse of null fail, so the part UId is 0 and success is
            // false.
            bool success = int.TryParse(XmlReader.GetAttribute(XmlStringsV11.Attributes.UId), out int partUId);
            int commentId = 0;
            string dictId = XmlReader.GetAttribute(XmlStringsV11.Attributes.CommentId);
            // A missing or empty comment id stays 0 without failure, while "x" clears success.
            if (!string.IsNullOrEmpty(dictId))
            {
                success &= int.TryParse(dictId, out commentId);
            }
            connection.PartUId = partUId;
            // PCon passes PinName and CCon passes ParaNum. An absent attribute leaves the name
            // null.
            connection.ConnectionName = XmlReader.GetAttribute(nameAttribute);
            connection.CommentId = commentId;
            connection.CommentString = XmlReader.GetAttribute(XmlStringsV11.Attributes.CommentString);
            // The connection is added even when a number failed to parse. No error is logged here;
            // a false result only ends the caller's child loop.
            m_WireData.Connections.Add(connection);
            SkipElement();
            return success;
        }

        private bool ReadReferenceConnection()
        {
            // OCon carries only the operand's UId. A missing or bad UId gives 0 and false.
            bool success = int.TryParse(XmlReader.GetAttribute(XmlStringsV11.Attributes.UId), out int referenceUId);
            m_WireData.Connections.Add(new ConnectionToReferenceDataV11() { ReferenceUId = referenceUId });
            SkipElement();
            return success;
        }

        /// <summary>
        /// The open branch is the connection the V11 writer writes as Openbranch: to part UId 0, named
        /// by the pin it takes.
        /// </summary>
        private void ReadOpenbranch()
        {
            m_WireData.Connections.Add(new ConnectionToPartDataV11()
            {
                PartUId = 0,
                ConnectionName = PinNames.pn_powerlinestart.ToString().Replace("pn_", ""),
                CommentId = 0
            });
            SkipElement();
        }

        /// <summary>
        /// &lt;ViewInfo Start="true" XPos=".." YPos=".." Height=".." Width=".."/&gt;; left out numbers are 0.
        /// </summary>
        private bool ReadViewInfo()
        {
            bool success = true;
            var viewInfo = new ViewInfoDataV11();
            string start = XmlReader.GetAttribute(XmlStringsV11.Attributes.Start);
            if (start != null)
            {
                success &= bool.TryParse(start, out bool startValue);
                viewInfo.Start = startValue;
            }
            // A missing coordinate is 0 without failure. For example, `Width="40"` gives 40 and
            // `Width="4.5"` fails.
            viewInfo.XPos = ReadIntAttribute(XmlStringsV11.Attributes.XPos, ref success);
            viewInfo.YPos = ReadIntAttribute(XmlStringsV11.Attributes.YPos, ref success);
            viewInfo.Heigth = ReadIntAttribute(XmlStringsV11.Attributes.Heigth, ref success);
            viewInfo.Width = ReadIntAttribute(XmlStringsV11.Attributes.Width, ref success);
            if (!success)
            {
                LogWireError(ErrorKind.UnhandledValue, XmlStringsV11.Nodes.ViewInfo, null);
            }
            m_WireData.ViewInfo = viewInfo;
            SkipElement();
            return success;
        }

        /// <summary>
        /// A null lookup returns 0 and leaves success unchanged. A non-integer returns 0 and clears
        /// success.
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
            if (XmlReader.IsEmptyElement)
            {
                XmlReader.ReadAndMoveToContent();
            }
            else
            {
                XmlReader.SkipAndMoveToContent();
            }
        }

        private void LogWireError(ErrorKind errorKind, string xMLNode, string xMLAttribute)
        {
            // The UId is taken when the error is logged, so errors raised before the UId attribute
            // is read carry the value held at that time.
            m_Dependency.ErrorFeedback.LogWireError(errorKind,
                ErrorFeedbackExtension.GetNewExtendedErrorInfo(wireUId: m_WireData.UId, xMLNode: xMLNode, xMLAttribute: xMLAttribute,
                    lineNumber: XmlReader.GetLineNumber(), linePosition: XmlReader.GetLinePosition()));
        }

        /// <summary>
        /// Reads a Wire element; fails and logs NodeNotFound when the reader is not on one.
        /// </summary>
        public bool Read()
        {
            bool success = false;
            bool foundNode = false;
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV11.Nodes.Wire, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;
                // An attribute failure already clears success, so no child is read after it.
                success &= ReadAttributes();
                if (XmlReader.IsEmptyElement)
                {
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();
                    // Each case moves the cursor past its element. The loop ends at the first
                    // failure or at the first node that is not an element.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();
                        switch (nodeName)
                        {
                            case XmlStringsV11.Nodes.Powerrail:
                                // Only the element's presence counts; its contents are skipped.
                                m_WireData.IsPowerline = true;
                                SkipElement();
                                break;
                            case XmlStringsV11.Nodes.PCon:
                                success &= ReadPartConnection(new ConnectionToPartDataV11(), XmlStringsV11.Attributes.PinName);
                                break;
                            case XmlStringsV11.Nodes.CCon:
                                success &= ReadPartConnection(new ConnectionToCallPartParameterDataV11(), XmlStringsV11.Attributes.ParaNum);
                                break;
                            case XmlStringsV11.Nodes.OCon:
                                success &= ReadReferenceConnection();
                                break;
                            case XmlStringsV11.Nodes.Openbranch:
                                // The open branch cannot fail, so it does not touch success.
                                ReadOpenbranch();
                                break;
                            case XmlStringsV11.Nodes.ViewInfo:
                                success &= ReadViewInfo();
                                break;
                            default:
                                success = false;
                                LogWireError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                break;
                        }
                    }
                    if (success)
                    {
                        // On failure the end tag stays unread and the cursor remains at the
                        // failing child.
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }
            if (!foundNode)
            {
                LogWireError(ErrorKind.NodeNotFound, null, null);
            }
            return success;
        }
        #endregion

        #region Flush
        bool IFlushDataV11.Flush()
        {
            // Consistency is checked before the wire data is copied. The copy's result is the
            // flush result.
            m_WireData.CheckConsistency();
            return m_WireData.CopyTo(m_WireSerializer);
        }
        #endregion
    }
}
