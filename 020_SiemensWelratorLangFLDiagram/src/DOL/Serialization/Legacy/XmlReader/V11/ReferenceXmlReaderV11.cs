/*
 * Reads one V11 ORef element, an operand, into a `ReferenceDataV11` through the shared reader
 * access, and later copies it to the exchange interface. `Read` checks that the cursor is on an
 * ORef, parses its attributes in `ReadAttributes`, and treats any child element as an error.
 * Errors go to the reference error feedback with the operand's UId and the cursor position.
 * Flushing runs the data's consistency check before the copy.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// XmlReader for an operand (ORef) of the V11 format, as a label, an operand of the net or the
    /// callee or instance of a call: it reads the attributes the V11 writer writes (UId, RefId,
    /// DisplayName, Layer) and flushes them to the exchange interface.
    /// </summary>
    internal class ReferenceXmlReaderV11 : IFlushDataV11
    {
        #region Fields
        private readonly IExchangeReferenceV11 m_ReferenceSerializer;
        private readonly IDependencyV11 m_Dependency;
        private readonly ReferenceDataV11 m_ReferenceData;
        #endregion

        #region Constructor
        public ReferenceXmlReaderV11(IExchangeReferenceV11 referenceSerializer, IDependencyV11 dependency)
        {
            m_ReferenceSerializer = referenceSerializer ?? throw new ArgumentNullException(nameof(referenceSerializer));
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            // The writer leaves the layer out when it is Background.
            m_ReferenceData = new ReferenceDataV11()
            {
                Layer = ElementLayer.Background
            };
        }
        #endregion

        #region Properties
        private XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Read
        /// <summary>
        /// Only UId, RefId, DisplayName and Layer are accepted. Any other attribute clears success
        /// and is logged against ORef, and the loop goes on so each one is reported.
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
                                // UId and RefId parse with the current culture. For example, "x"
                                // stores 0 and clears success without a log entry.
                                success &= int.TryParse(valueString, out int value);
                                m_ReferenceData.UId = value;
                            }
                            break;
                        case XmlStringsV11.Attributes.RefId:
                            {
                                success &= int.TryParse(valueString, out int value);
                                m_ReferenceData.RefId = value;
                            }
                            break;
                        case XmlStringsV11.Attributes.DisplayName:
                            m_ReferenceData.DisplayString = valueString;
                            break;
                        case XmlStringsV11.Attributes.Layer:
                            {
                                // An unknown layer name stores the enum's default value and clears
                                // success.
                                success &= Enum.TryParse(valueString, out ElementLayer value);
                                m_ReferenceData.Layer = value;
                            }
                            break;
                        default:
                            success = false;
                            LogReferenceError(ErrorKind.NotExpectedXMLAttribute, XmlStringsV11.Nodes.ORef, attributeName);
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            // Returns the cursor from the last attribute to the element, so the emptiness test and
            // reads in `Read` apply to the ORef itself.
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return success;
        }

        private void LogReferenceError(ErrorKind errorKind, string xMLNode, string xMLAttribute)
        {
            // Uses the UId read so far, so an error on an attribute ahead of UId carries the UId
            // value held at that moment.
            m_Dependency.ErrorFeedback.LogReferenceError(errorKind,
                ErrorFeedbackExtension.GetNewExtendedErrorInfo(referenceUId: m_ReferenceData.UId, xMLNode: xMLNode, xMLAttribute: xMLAttribute,
                    lineNumber: XmlReader.GetLineNumber(), linePosition: XmlReader.GetLinePosition()));
        }

        /// <summary>
        /// Reads an ORef element, which holds no children; fails and logs NodeNotFound when the
        /// reader is not on one.
        /// </summary>
        public bool Read()
        {
            bool success = false;
            bool foundNode = false;
            // The name comparison ignores case. Anything else logs NodeNotFound and returns false
            // without moving the cursor.
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV11.Nodes.ORef, StringComparison.InvariantCultureIgnoreCase) == 0)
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
                    // Each child element is logged as unexpected and skipped with its subtree. The
                    // end tag is still consumed, so the cursor ends past the ORef even when the
                    // read fails.
                    while (XmlReader.NodeType == XmlNodeType.Element)
                    {
                        success = false;
                        LogReferenceError(ErrorKind.NotExpectedXMLNode, XmlReader.GetNodeName(), null);
                        XmlReader.SkipAndMoveToContent();
                    }
                    XmlReader.ReadEndElementAndMoveToContent();
                }
            }
            if (!foundNode)
            {
                LogReferenceError(ErrorKind.NodeNotFound, null, null);
            }
            return success;
        }
        #endregion

        #region Flush
        bool IFlushDataV11.Flush()
        {
            // Consistency is checked before the reference data is copied out. The copy's result is
            // the flush result.
            m_ReferenceData.CheckConsistency();
            return m_ReferenceData.CopyTo(m_ReferenceSerializer);
        }
        #endregion
    }
}
