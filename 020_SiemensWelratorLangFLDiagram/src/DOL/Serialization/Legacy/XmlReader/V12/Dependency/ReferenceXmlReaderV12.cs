/*
 * Reads one ORef element at the shared cursor into a ReferenceDataV12 holder, and later copies
 * that holder to the exchange reference given at construction. Read parses the attributes, rejects
 * any child element and leaves the cursor on the content after the element. Flush is meant to
 * follow Read: it checks consistency and copies whatever was collected. Errors go to the
 * dependency's error feedback, tagged with the UId read so far and the cursor's current line and
 * position.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency
{
    /// <summary>
    /// XmlReader for an operand (ORef) of the V12 format, as a label, an operand of the net or the
    /// callee or instance of a call: it reads the attributes the V12 writer writes (UId, RefId,
    /// DisplayName, Layer) and flushes them to the exchange interface.
    /// </summary>
    internal class ReferenceXmlReaderV12 : IFlushDataV12
    {
        #region Fields
        private readonly IExchangeReferenceV12 m_ReferenceSerializer;
        private readonly IDependencyV12 m_Dependency;
        private readonly ReferenceDataV12 m_ReferenceData;
        #endregion

        #region Constructor
        public ReferenceXmlReaderV12(IExchangeReferenceV12 referenceSerializer, IDependencyV12 dependency)
        {
            m_ReferenceSerializer = referenceSerializer ?? throw new ArgumentNullException(nameof(referenceSerializer));
            m_Dependency = dependency ?? throw new ArgumentNullException(nameof(dependency));
            // The writer leaves the layer out when it is None.
            m_ReferenceData = new ReferenceDataV12()
            {
                Layer = ElementLayer.None
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// This is looked up through the dependency on each use, so this reader moves the same
        /// cursor as the net reader that created it.
        /// </summary>
        private XmlReaderAccessV14 XmlReader => m_Dependency.XmlReaderAccess;
        #endregion

        #region Read
        /// <summary>
        /// Walks every attribute once. A parse failure clears the result but does not stop the
        /// walk, so later attributes are still stored.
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
                                // On failure TryParse writes 0. For example, UId="abc" stores 0
                                // and marks the read as failed.
                                success &= int.TryParse(valueString, out int value);
                                m_ReferenceData.UId = value;
                            }
                            break;
                        case XmlStringsV12.Attributes.RefId:
                            {
                                success &= int.TryParse(valueString, out int value);
                                m_ReferenceData.RefId = value;
                            }
                            break;
                        case XmlStringsV12.Attributes.DisplayName:
                            m_ReferenceData.DisplayString = valueString;
                            break;
                        case XmlStringsV12.Attributes.Layer:
                            {
                                // This Enum.TryParse overload is case-sensitive. On failure it
                                // writes default(ElementLayer), which replaces the None set in the
                                // constructor.
                                success &= Enum.TryParse(valueString, out ElementLayer value);
                                m_ReferenceData.Layer = value;
                            }
                            break;
                        default:
                            success = false;
                            // Any name outside the four is logged with ORef as the node. The UId
                            // in the log is whatever was read before this attribute.
                            LogReferenceError(ErrorKind.NotExpectedXMLAttribute, XmlStringsV12.Nodes.ORef, attributeName);
                            break;
                    }
                }
                while (XmlReader.MoveToNextAttribute());
            }
            // After the loop the cursor sits on the last attribute. Moving back makes
            // IsEmptyElement in Read apply to the ORef element itself.
            if (XmlReader.NodeType == XmlNodeType.Attribute)
            {
                XmlReader.MoveToElement();
            }
            return success;
        }

        /// <summary>
        /// The reported location is the cursor's current line and position, so it points to where
        /// reading stopped, not to the start of the element.
        /// </summary>
        private void LogReferenceError(ErrorKind errorKind, string xMLNode, string xMLAttribute)
        {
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
            // Both flags start false, so a call on any other node returns false. The name check
            // ignores case.
            bool success = false;
            bool foundNode = false;
            if (XmlReader.NodeType == XmlNodeType.Element &&
                string.Compare(XmlReader.GetNodeName(), XmlStringsV12.Nodes.ORef, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                success = true;
                foundNode = true;
                success &= ReadAttributes();
                // An empty <ORef/> needs one read to step past it.
                if (XmlReader.IsEmptyElement)
                {
                    XmlReader.ReadAndMoveToContent();
                }
                else
                {
                    XmlReader.ReadAndMoveToContent();
                    // Every child element is unexpected. Each one is logged and skipped with its
                    // whole subtree, and success stays false. The end tag is still consumed, so
                    // the caller can continue.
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
        /// <summary>
        /// The consistency check runs before the copy. The result comes only from CopyTo, so a
        /// failed Read does not show up here.
        /// </summary>
        bool IFlushDataV12.Flush()
        {
            m_ReferenceData.CheckConsistency();
            return m_ReferenceData.CopyTo(m_ReferenceSerializer);
        }
        #endregion
    }
}
