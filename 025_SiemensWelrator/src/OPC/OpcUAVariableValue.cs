using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// The value of a variable node: its elements, written inside the variable as &lt;Value&gt;...&lt;/Value&gt;, and the
    /// value rank and array dimensions the variable writes as attributes.
    /// </summary>
    internal class OpcUAVariableValue : AbstractOpcUAElement
    {
        private readonly AbstractOpcUATypeNode m_DataTypeNode;
        private readonly IList<AbstractOpcUAVariableValueElement> m_Values = new List<AbstractOpcUAVariableValueElement>();

        internal OpcUAVariableValue(AbstractOpcUATypeNode dataType, int valueRank, uint[] dimensions)
            : base(OpcConstants.OpcUANodeTypes.Value, false, true)
        {
            m_DataTypeNode = dataType;
            ValueRank = valueRank;
            ArrayDimensions = dimensions;
        }

        /// <summary>
        /// -1: a scalar (the attribute is left out).
        /// </summary>
        internal int ValueRank { get; set; }

        /// <summary>
        /// null: no dimensions (the attribute is left out).
        /// </summary>
        internal uint[] ArrayDimensions { get; set; }

        /// <summary>
        /// Written only once marked for export, with a data type and at least one value.
        /// </summary>
        protected override bool CanExport => base.CanExport && m_DataTypeNode != null && m_Values.Count > 0;

        /// <summary>
        /// An empty or blank value is not added.
        /// </summary>
        internal void AddValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }
            AddValue(new OpcUAVariableValueElementary(value));
        }

        internal void AddValue(AbstractOpcUAVariableValueElement valueElement)
        {
            if (valueElement == null)
            {
                return;
            }
            m_Values.Add(valueElement);
        }

        public void ExportRelatedAttributes(XmlWriter xmlWriter)
        {
            if (ValueRank != OpcConstants.OpcArray.DefaultValueRank)
            {
                xmlWriter.WriteAttributeString(OpcConstants.OpcArray.ValueRank, ValueRank.ToString(CultureInfo.InvariantCulture));
            }
            if (ArrayDimensions != null && ArrayDimensions.Length > 0)
            {
                xmlWriter.WriteAttributeString(OpcConstants.OpcArray.Dimensions, string.Join(",", Array.ConvertAll(ArrayDimensions, dimension => dimension.ToString(CultureInfo.InvariantCulture))));
            }
        }

        internal override void Export(XmlWriter xmlWriter)
        {
            if (!CanExport)
            {
                return;
            }
            xmlWriter.WriteStartElement(OpcUANodeType.ToString());
            ExportAttributes(xmlWriter);
            ExportSubElements(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
        }

        /// <summary>
        /// Several values go inside one list element (e.g. ListOfExtensionObject), named by the first value.
        /// </summary>
        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            bool multipleValues = m_Values[0].HasMultipleValues;
            if (multipleValues)
            {
                var firstValue = m_Values[0];
                xmlWriter.WriteStartElement(firstValue.ValueSubElementTypePrefix, firstValue.MultipleValuesSubElementName, firstValue.ValueSubElementTypeUri);
            }
            foreach (AbstractOpcUAVariableValueElement value in m_Values)
            {
                value.Export(xmlWriter, m_DataTypeNode);
            }
            if (multipleValues)
            {
                xmlWriter.WriteEndElement();
            }
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
        }

        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
        }

        internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter)
        {
        }
    }
}
