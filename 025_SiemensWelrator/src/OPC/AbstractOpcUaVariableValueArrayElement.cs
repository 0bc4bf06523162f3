/*
 * Writes one array element of an OPC UA variable value as an XML ExtensionObject: first a TypeId
 * holding the id of a known node, then a Body whose content a subclass writes. The constructor
 * resolves the type id once, and Export writes the nested elements in order, closing each element
 * it opens.
 */
using Siemens.Welrator.OPC;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    internal abstract class AbstractOpcUaVariableValueArrayElement : AbstractOpcUAVariableValueElement
    {  
        private string m_TypeId;
        private string c_ValueSubElementType = "ExtensionObject";
        private string c_ValueSubElement_TypeId = "TypeId";
        private string c_ValueSubElement_TypeIdIdentifier = "Identifier";
        private string c_ValueSubElement_Body = "Body";

        #region construction
        protected AbstractOpcUaVariableValueArrayElement(string typeNodeId, string value = null) : base(value, true)
        { 
            // Blank or whitespace-only ids are rejected too, still as ArgumentNullException.
            if (string.IsNullOrWhiteSpace(typeNodeId))
            {
                throw new System.ArgumentNullException("typeNodeId");
            }
            var knownNode = OpcUAKnownNodes.GetKnownNode(typeNodeId);
            // The stored id is the resolved node's NodeId, not the input string, so Export writes
            // the known node's id.
            this.m_TypeId = knownNode.NodeId;
        }
        #endregion construction

        #region properties
        internal override string MultipleValuesSubElementName
        {
            // Yields "ListOfExtensionObject".
            get { return "ListOf" + this.c_ValueSubElementType; }
        }
        #endregion properties

        internal override void Export(XmlWriter xmlWriter, AbstractOpcUATypeNode dataType)
        {
            if (dataType == null)
            {
                throw new System.ArgumentNullException("dataType");
            }

            // When CanExport is false, nothing at all is written, not even the ExtensionObject
            // start tag.
            if (!this.CanExport())
            {
                return;
            }
  
            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, this.c_ValueSubElementType, this.ValueSubElementTypeUri);
            // TypeId must precede Body inside the ExtensionObject.
            ExportSubElementTypeID(xmlWriter);
            ExportSubElementBody(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        //ex. 
        //<uax:TypeId>
        //<uax:Identifier>...</uax:Identifier>
        //</uax:TypeId>
        private void ExportSubElementTypeID(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, this.c_ValueSubElement_TypeId, this.ValueSubElementTypeUri);
            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, this.c_ValueSubElement_TypeIdIdentifier, this.ValueSubElementTypeUri);
            xmlWriter.WriteValue(this.m_TypeId);
            xmlWriter.WriteEndElement();
            // Closes Identifier, then TypeId, so the Body becomes a sibling of TypeId.
            xmlWriter.WriteEndElement();
        }

        //ex. 
        //<uax:Body>
        //<abstract ArrayElementValue
        //</uax:Body>
        private void ExportSubElementBody(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, this.c_ValueSubElement_Body, this.ValueSubElementTypeUri);
            ExportSubElementBody_ArrayElementValue(xmlWriter);
            xmlWriter.WriteEndElement(); ;
        }

        /// <summary>
        /// Implementations write inside the already open Body and must close any element they open.
        /// </summary>
        protected abstract void ExportSubElementBody_ArrayElementValue(XmlWriter xmlWriter);
    }
}
