/*
 * Parses an FLDInternalGates XML element into a list of internal gates. ReadGates is the entry
 * point: it returns null at end of input, otherwise it moves the reader to content and fills a new
 * list. The element's attributes are checked against an allowed set. Each FLDInternalGate child is
 * handed to a GateXmlReader that shares the same underlying XmlReader and the internal family
 * library, Parameters children are skipped, and any other child aborts with an exception. If the
 * current node is not named FLDInternalGates, nothing is consumed and the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using PInterface = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using PGate = Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateLib
{
    /// <summary>
    /// Class which implements all methods to read xml data
    /// </summary>
    class GateLibXmlReader : XmlReaderBase
    {
        /// <summary>
        /// Family library passed on to every GateXmlReader created for a child gate; it is never
        /// null after construction.
        /// </summary>
        private Interfaces.IInternalFamilyLib m_InternalFamilyLib;

        /// <summary>
        /// Initializes a new instance of the <cref>GateLibXmlReader</cref> class.
        /// </summary>
        /// <param name="xmlReader">XmlReader</param>
        /// <param name="internalFamilyLib">IFLDInternalFamilyLib</param>
        public GateLibXmlReader(XmlReader xmlReader, Interfaces.IInternalFamilyLib internalFamilyLib) : base(xmlReader)
        {
            if (internalFamilyLib == null)
            {
                throw new ArgumentNullException("internalFamilyLib");
            }

            this.m_InternalFamilyLib = internalFamilyLib;
        }

        /// <summary>
        /// Read the FLDInternalGates node.
        /// </summary>
        private void ReadNodeFLDInternalGates(IList<PInterface.IFLDInternalGate> newInternalGates)
        {
            string nodeName = GetNodeName();
            // Ordinal, case-sensitive match; for any other node name the method returns without
            // reading, so the caller's list stays empty.
            if (string.CompareOrdinal(nodeName, "FLDInternalGates") == 0)
            {
                // Any unexpected attribute throws here, before any child gate is read.
                ReadAttributesOfNodeFLDInternalGates(newInternalGates);

                // Ignore an empty element (no content e.g. <fragments/>)
                if (IsEmptyElement)
                {
                    // without endNode!
                    ReadAndMoveToContent();
                    return;
                }

                ReadAndMoveToContent();
                // Each branch must leave the reader on the next sibling or on the parent's end
                // tag, otherwise the loop would keep testing the same node.
                while (NodeType != XmlNodeType.EndElement)
                {
                    nodeName = GetNodeName();
                    switch (nodeName)
                    {
                        case "FLDInternalGate":
                            // The child reader works directly on the shared XmlReader, so the
                            // position it leaves after ReadGate is where this loop continues.
                            PGate.GateXmlReader gateXmlReader = new PGate.GateXmlReader(this.XmlReaderAccess.XmlReader, this.m_InternalFamilyLib);
                            PInterface.IFLDInternalGate gate = gateXmlReader.ReadGate();
                            newInternalGates.Add(gate);
                            break;
                        case "Parameters":
                            // The Parameters node is accepted and skipped together with its content.
                            this.XmlReaderAccess.XmlReader.Skip();
                            // Skip leaves the reader after the Parameters element, possibly on
                            // whitespace; MoveToContent advances to the next content node before
                            // the loop tests NodeType again.
                            this.XmlReaderAccess.XmlReader.MoveToContent();
                            break;
                        default:
                            throw (new ElementSerializerException(string.Format("Unexpected node name: {0}", GetNodeName())));
                    }
                }
                // Consumes the closing FLDInternalGates tag.
                ReadEndElementAndMoveToContent();
            }
        }

        /// <summary>
        /// Read all attributes of the FLDInternalGates node
        /// </summary>
        private void ReadAttributesOfNodeFLDInternalGates(IList<PInterface.IFLDInternalGate> newInternalGates)
        {
            // Only Version and the two namespace declarations are accepted, and their values are
            // not checked; any other attribute throws ElementSerializerException without a
            // message.
            if (MoveToFirstAttribute())
            {
                do
                {
                    string attributeName = GetAttributeName();
                    switch (attributeName)
                    {
                        case "Version":
                        case "xmlns":
                        case "xmlns:xsi":
                            break;
                        default:
                            throw (new ElementSerializerException());
                    }
                }
                while (MoveToNextAttribute());
            }

            // After the attribute loop the reader sits on the last attribute; moving back to the
            // element is needed so the caller's IsEmptyElement and name checks apply to the
            // element itself.
            if (NodeType == XmlNodeType.Attribute)
            {
                MoveToElement();
            }
        }

        /// <summary>
        /// Returns null only when the reader is already at end of input; otherwise a list, which is
        /// empty when the root is not FLDInternalGates, is an empty element, or holds only
        /// Parameters children.
        /// </summary>
        public IList<PInterface.IFLDInternalGate> ReadGates()
        {
            IList<PInterface.IFLDInternalGate> gates = null;
            if (!EOF)
            {
                gates = new List<PInterface.IFLDInternalGate>();
                MoveToContent();
                ReadNodeFLDInternalGates(gates);
            }
            return gates;
        }
    }
}
