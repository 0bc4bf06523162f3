/*
 * Reads one V12 Wire XML element from the reader shared through the dependency and collects its
 * attributes, child connections and view info into a single WireData. Read must start with the
 * reader on the Wire element; each child element is sent by name to a helper, which reads that
 * element's attributes and then moves past it with SkipElement. Failures build up in a success
 * flag instead of throwing, and unexpected attributes or children are logged with the wire's UId
 * and the current reader position. Flush checks the collected data and copies it to the exchange
 * wire serializer, so it only carries parsed content once Read has run.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12
{
    /// <summary>
    /// XmlReader for a Wire of the V12 format: it reads what the V12 writer writes (the UId and
    /// Layer attributes, a Powerrail, the PCon, OCon and CCon connections, an Openbranch and the
    /// ViewInfo) into the wire data, and flushes it to the exchange interface.
    /// </summary>
    internal class WireXmlReaderV12 : IFlushDataV12
    {
        #region Fields
        private readonly IExchangeWireV12 m_WireSerializer;
        private readonly IDependencyV12 m_Dependency;
        /// <summary>
        /// This one container is filled by every Read helper, and LogWireError reads its UId, so an
        /// error logged before the UId attribute is parsed carries whatever UId the container held
        /// until then.
        /// </summary>
        private readonly WireData m_WireData;
        #endregion

        #region Constructor
        public WireXmlReaderV12(IExchangeWireV12 wireSerializer, IDependencyV12 dependency)
        {
            m_WireSerializer = wireSerializer ?? throw new ArgumentNullException(nameof(wireSerializer));
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            // A wire without Powerrail is no powerline; the writer leaves the layer out when it is None.
            m_WireData = new WireData()
            {
                IsPowerline = false,
                Layer = ElementLayer.None
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// The reader is fetched from the dependency on each access, so every helper works on the
        /// same reader position.
        /// </summary>
        private XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Read
        /// <summary>
        /// Visits every attribute of the current element; an unknown attribute sets the result to
        /// false, but the loop goes on so that each unknown attribute is logged.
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
                        case XmlStringsV12.Attributes.UId:
                            {
                                // A non-numeric UId leaves value at 0, which is still stored, and
                                // the result turns false.
                                success &= int.TryParse(valueString, out int value);
                                m_WireData.UId = value;
                            }
                            break;
                        case XmlStringsV12.Attributes.Layer:
                            {
                                // Enum.TryParse here is case-sensitive and also accepts numeric
                                // strings; when it fails, the enum's zero value overwrites the
                                // constructor default.
                                success &= Enum.TryParse(valueString, out ElementLayer value);
                                m_WireData.Layer = value;
                            }
                            break;
                        default:
                            success = false;
                            LogWireError(ErrorKind.NotExpectedXMLAttribute, XmlStringsV12.Nodes.Wire, attributeName);
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            // After the loop the reader sits on the last attribute; moving back to the element
            // lets Read check IsEmptyElement and the children of the Wire element rather than of
            // an attribute.
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return success;
        }

        /// <summary>
        /// PCon and CCon carry the part's UId, the pin (PinName) or parameter number (ParaNum) and
        /// the comment (DictId, DictString); a missing comment id is 0.
        /// </summary>
        private bool ReadPartConnection(ConnectionToPartDataV12 connection, string nameAttribute)
        {
            bool success = int.TryParse(XmlReader.GetAttribute(XmlStringsV12.Attributes.UId), out int partUId);
            int commentId = 0;
            string dictId = XmlReader.GetAttribute(XmlStringsV12.Attributes.CommentId);
            // An absent or empty DictId is allowed and keeps comment id 0; only a DictId that is
            // present but not numeric fails.
            if (!string.IsNullOrEmpty(dictId))
            {
                success &= int.TryParse(dictId, out commentId);
            }
            connection.PartUId = partUId;
            connection.ConnectionName = XmlReader.GetAttribute(nameAttribute);
            connection.CommentId = commentId;
            connection.CommentString = XmlReader.GetAttribute(XmlStringsV12.Attributes.CommentString);
            // The connection is added even when parsing failed, so the wire data can hold a
            // connection whose UId or comment id is 0.
            m_WireData.Connections.Add(connection);
            SkipElement();
            return success;
        }

        private bool ReadReferenceConnection()
        {
            // OCon carries only the referenced UId, with no name or comment.
            bool success = int.TryParse(XmlReader.GetAttribute(XmlStringsV12.Attributes.UId), out int referenceUId);
            m_WireData.Connections.Add(new ConnectionToReferenceDataV12() { ReferenceUId = referenceUId });
            SkipElement();
            return success;
        }

        /// <summary>
        /// The open branch is the connection the V12 writer writes as Openbranch: to part UId 0, named
        /// by the pin it takes.
        /// </summary>
        private void ReadOpenbranch()
        {
            m_WireData.Connections.Add(new ConnectionToPartDataV12()
            {
                PartUId = 0,
                ConnectionName = PinNames.pn_Constant.ToString().Replace("pn_", ""),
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
            var viewInfo = new ViewInfoDataV12();
            string start = XmlReader.GetAttribute(XmlStringsV12.Attributes.Start);
            if (start != null)
            {
                // Start is parsed only when it is present; bool.TryParse accepts "true" or "false"
                // in any case.
                success &= bool.TryParse(start, out bool startValue);
                viewInfo.Start = startValue;
            }
            // Passing success by ref lets every attribute be read even after one fails; for
            // example, XPos="12" YPos="abc" gives XPos 12, YPos 0 and success false.
            viewInfo.XPos = ReadIntAttribute(XmlStringsV12.Attributes.XPos, ref success);
            viewInfo.YPos = ReadIntAttribute(XmlStringsV12.Attributes.YPos, ref success);
            viewInfo.Heigth = ReadIntAttribute(XmlStringsV12.Attributes.Heigth, ref success);
            viewInfo.Width = ReadIntAttribute(XmlStringsV12.Attributes.Width, ref success);
            if (!success)
            {
                // One error is logged for the whole ViewInfo, and it does not name the attribute
                // that failed.
                LogWireError(ErrorKind.UnhandledValue, XmlStringsV12.Nodes.ViewInfo, null);
            }
            // The view info is stored even when some values failed to parse.
            m_WireData.ViewInfo = viewInfo;
            SkipElement();
            return success;
        }

        private int ReadIntAttribute(string attributeName, ref bool success)
        {
            string valueString = XmlReader.GetAttribute(attributeName);
            if (valueString == null)
            {
                return 0;
            }
            // Invariant culture with NumberStyles.Integer allows a sign and surrounding whitespace
            // but no group separators: "-5" parses, while "1,000" fails and yields 0.
            success &= int.TryParse(valueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value);
            return value;
        }

        /// <summary>
        /// Moves past an element that holds nothing more to read.
        /// </summary>
        private void SkipElement()
        {
            // An empty element has no end tag, so a single read moves past it; otherwise the skip
            // passes the element's whole subtree and its end tag.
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
            // The line number and position are taken when the error is logged, so they point at
            // the reader's current node.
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
            // The Wire name is compared case-insensitively, but the child names in the switch
            // below are matched exactly.
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV12.Nodes.Wire, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;
                // If attribute parsing fails, success is already false, so the child loop below
                // never runs.
                success &= ReadAttributes();
                if (XmlReader.IsEmptyElement)
                {
                    // An empty Wire has no children; only its attributes end up in the wire data.
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();
                    // The loop stops at the first failure and leaves the reader on the element
                    // that failed.
                    while (success && XmlReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = XmlReader.GetNodeName();
                        switch (nodeName)
                        {
                            case XmlStringsV12.Nodes.Powerrail:
                                // Only the Powerrail element's presence matters; any content it
                                // has is skipped.
                                m_WireData.IsPowerline = true;
                                SkipElement();
                                break;
                            case XmlStringsV12.Nodes.PCon:
                                success &= ReadPartConnection(new ConnectionToPartDataV12(), XmlStringsV12.Attributes.PinName);
                                break;
                            case XmlStringsV12.Nodes.CCon:
                                // CCon takes its name from ParaNum and fills the call-parameter
                                // subtype, while PCon uses PinName.
                                success &= ReadPartConnection(new ConnectionToCallPartParameterDataV12(), XmlStringsV12.Attributes.ParaNum);
                                break;
                            case XmlStringsV12.Nodes.OCon:
                                success &= ReadReferenceConnection();
                                break;
                            case XmlStringsV12.Nodes.Openbranch:
                                // Openbranch has no failure path, so it does not change success.
                                ReadOpenbranch();
                                break;
                            case XmlStringsV12.Nodes.ViewInfo:
                                success &= ReadViewInfo();
                                break;
                            default:
                                // An unknown child ends the loop with the reader still on that
                                // child.
                                success = false;
                                LogWireError(ErrorKind.NotExpectedXMLNode, nodeName, null);
                                break;
                        }
                    }
                    // The end tag is consumed only on success; after a failure the reader stays
                    // inside the Wire element.
                    if (success)
                    {
                        XmlReader.ReadEndElementAndMoveToContent();
                    }
                }
            }
            if (!foundNode)
            {
                // NodeNotFound is logged only when the reader was not on a Wire element; success
                // then stays false.
                LogWireError(ErrorKind.NodeNotFound, null, null);
            }
            return success;
        }
        #endregion

        #region Flush
        bool IFlushDataV12.Flush()
        {
            // CheckConsistency runs before the copy, and the return value comes from CopyTo alone.
            m_WireData.CheckConsistency();
            return m_WireData.CopyTo(m_WireSerializer);
        }
        #endregion
    }
}
