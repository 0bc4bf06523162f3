using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Describes a element of an array that can be exported separately.
    /// </summary>
    internal abstract class AbstractOpcUaVariableValueArrayElement : AbstractOpcUAVariableValueElement
    {
        private string m_TypeId;

        private string c_ValueSubElementType = "ExtensionObject";
        private string c_ValueSubElement_TypeId = "TypeId";
        private string c_ValueSubElement_TypeIdIdentifier = "Identifier";
        private string c_ValueSubElement_Body = "Body";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="typeNodeId"></param>
        /// <param name="value"></param>
        protected AbstractOpcUaVariableValueArrayElement(string typeNodeId, string value = null) :
            base(value, true)
        {
            if (string.IsNullOrWhiteSpace(typeNodeId))
            {
                throw new System.ArgumentNullException(nameof(typeNodeId));
            }

            // The type node must be known, otherwise the access to NodeId throws. Its full NodeId
            // becomes the TypeId identifier.
            var typeNode = OpcUAKnownNodes.GetKnownNode(typeNodeId);

            // Only the NodeId string is kept, so the element does not hold on to the type node.
            m_TypeId = typeNode.NodeId;
        }

        internal override string MultipleValuesSubElementName
        {
            get
            {
                return "ListOf" + c_ValueSubElementType;
            }
        }

        internal override void Export(XmlWriter xmlWriter, AbstractOpcUATypeNode dataType)
        {
            if (dataType == null)
            {
                throw new System.ArgumentNullException(nameof(dataType));
            }

            // An element with a null Value writes nothing at all, not even an empty
            // ExtensionObject.
            if (!CanExport())
            {
                return;
            }

            // The element is built as ExtensionObject → TypeId/Identifier → Body → value, all in
            // the uax namespace.
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, c_ValueSubElementType, ValueSubElementTypeUri);

            ExportSubElementTypeID(xmlWriter);
            ExportSubElementBody(xmlWriter);

            xmlWriter.WriteEndElement();
        }

        private void ExportSubElementTypeID(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, c_ValueSubElement_TypeId, ValueSubElementTypeUri);
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, c_ValueSubElement_TypeIdIdentifier, ValueSubElementTypeUri);
            xmlWriter.WriteValue(m_TypeId);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        private void ExportSubElementBody(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, c_ValueSubElement_Body, ValueSubElementTypeUri);
            ExportSubElementBody_ArrayElementValue(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        protected abstract void ExportSubElementBody_ArrayElementValue(XmlWriter xmlWriter);
    }

    /// <summary>
    /// Describes a endpoint of an array that can be exported separately.
    /// </summary>
    internal abstract class AbstractOpcUAVariableValueElement
    {
        internal abstract string MultipleValuesSubElementName { get; }

        /// <summary>
        /// The value
        /// </summary>
        protected string Value { get; set; }

        /// <summary>
        /// The type
        /// </summary>
        protected string ValueType { get; set; }

        /// <summary>
        /// Has multiple values
        /// </summary>
        internal bool HasMultipleValues { get; private set; }

        /// <summary>
        /// Value sub element type prefix.
        /// </summary>
        internal string ValueSubElementTypePrefix
        {
            get;
            private set;
        }

        /// <summary>
        /// Value sub element type uri
        /// </summary>
        internal string ValueSubElementTypeUri
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="hasMultipleValues"></param>
        protected AbstractOpcUAVariableValueElement(string value, bool hasMultipleValues)
        {
            Value = value;
            HasMultipleValues = hasMultipleValues;
            // Every element uses the uax prefix bound to the OPC UA Types.xsd namespace. The
            // wrapper element is written with the same prefix and URI as the first element.
            ValueSubElementTypePrefix = "uax";
            ValueSubElementTypeUri = "http://opcfoundation.org/UA/2008/02/Types.xsd";
        }

        internal abstract void Export(XmlWriter xmlWriter, AbstractOpcUATypeNode dataType);

        protected bool CanExport()
        {
            // Only null blocks export. An empty string is still exported.
            if (Value == null)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// This class represents a UAVariables Value that is
    /// exported along with the variables export
    /// </summary>
    internal class OpcUAVariableValue : AbstractOpcUANodeBase
    {
        private AbstractOpcUATypeNode m_DataTypeNode;

        private IList<AbstractOpcUAVariableValueElement> m_Values;

        /// <summary>
        /// Uint32 value denoting the number of dimensions of the destination array.
        /// Legal values are: -1 for scalars, 1 for single-dimensional arrays, 2 for two-dimensional arrays and so on.
        /// </summary>
        internal Int32 ValueRank { get; set; }

        /// <summary>
        /// An array of UInt32s describing the number of elements in each dimension of the destination array.
        /// If the ValueRank is -1, zero elements are in the array otherwise "ValueRank" elements are in the array
        /// and the value of "Dimensions" is returned.
        /// A value of 0 in an element indicates that the corresponding dimension is "unconstrained".
        /// Any values below -1 in the ValueRank shall make this attribute invalid.
        /// For example, a 3x4x5 array has a ValueRank of 3 and an ArrayDimensions attribute of { 3, 4, 5 }.
        /// A value of { 3, 0, 0 } would mean a 3x?x? array, where the second and and third dimensions are undefined.
        /// </summary>
        internal uint[] ArrayDimensions { get; set; }

        /// <summary>
        /// This triggers an export, base on whether this export
        /// should happen or not.
        /// </summary>
        protected override bool CanExport
        {
            get
            {
                // A value is exported only if it is supported, has a data type and has at least
                // one element.
                if (ExportState == OpcConstants.ExportState.IsNotSupported)
                {
                    return false;
                }

                if (m_DataTypeNode == null)
                {
                    return false;
                }

                // We don't export values without actual values.
                if (m_Values == null || m_Values.Count == 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataType">Datatype of this Value</param>
        /// <param name="valueRank">Value for value rank. Specifying -1 will omit the corresponding attribute during export.</param>
        /// <param name="dimensions">Value for array dimensions. Specifying null will omit the corresponding attribute during export.</param>
        internal OpcUAVariableValue(AbstractOpcUATypeNode dataType, Int32 valueRank, uint[] dimensions) :
            base(OpcConstants.OpcUANodeTypes.Value, false, true)
        {
            m_DataTypeNode = dataType;
            ValueRank = valueRank;
            ArrayDimensions = dimensions;

            m_Values = new List<AbstractOpcUAVariableValueElement>();
        }

        /// <summary>
        /// This function is used for adding a simple value to this values valuelist
        /// </summary>
        /// <param name="value"></param>
        internal void AddValue(string value)
        {
            // Null, empty or whitespace-only text is dropped without notice, and no element is
            // added.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            AddValue(new OpcUAVariableValueElementary(value));
        }

        internal void AddValue(OpcUaVariableValueEnumElement valueElement)
        {
            if (valueElement == null)
            {
                return;
            }

            // Adding an enum element turns the value into a one-dimensional array.
            ValueRank = 1;
            m_Values.Add(valueElement);

            if (ArrayDimensions == null)
            {
                // The first enum element starts the dimensions at {1}. After that, the first
                // dimension tracks the count, for example 3 elements give {3}.
                ArrayDimensions = new uint[] { 1 };
            }
            else
            {
                // Only index 0 is updated. Dimensions given by the caller keep their other
                // entries.
                ArrayDimensions[0] = (uint)m_Values.Count;
            }
        }

        internal void AddValue(AbstractOpcUAVariableValueElement valueElement)
        {
            if (valueElement == null)
            {
                return;
            }

            // This overload leaves ValueRank and ArrayDimensions unchanged.
            m_Values.Add(valueElement);
        }


        public void ExportRelatedAttributes(XmlWriter xmlWriter)
        {
            if (ValueRank != -1)
            {
                // Any rank other than -1 is written as "1", whatever rank was stored.
                xmlWriter.WriteAttributeString("ValueRank", ((int)1).ToString());
            }

            if (ArrayDimensions != null)
            {
                // The dimensions are multiplied into one total. {3,4} is written as "12", and any
                // 0 entry gives "0".
                int size = 1;

                foreach (var arrayDimension in ArrayDimensions)
                {
                    // The product is formed as an int, so dimension values above int.MaxValue are
                    // cast to negative numbers.
                    size *= (int)arrayDimension;
                }

                string dimension = size.ToString();

                xmlWriter.WriteAttributeString("ArrayDimensions", dimension);
            }
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            // nothing to export so far
            // the actual value and its dimensions are exported
            // when exporting the hole variable document
        }

        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            // Only the first element decides whether there is a list wrapper. All elements are
            // assumed to be of the same kind.
            bool multipleValues = m_Values.Count > 0 && m_Values[0].HasMultipleValues;

            if (multipleValues)
            {
                var firstValue = m_Values[0];
                xmlWriter.WriteStartElement(firstValue.ValueSubElementTypePrefix, firstValue.MultipleValuesSubElementName, firstValue.ValueSubElementTypeUri);
            }

            foreach (AbstractOpcUAVariableValueElement value in m_Values)
            {
                // Every element gets the variable's data type. Array elements throw if it is null.
                value.Export(xmlWriter, m_DataTypeNode);
            }

            if (multipleValues)
            {
                xmlWriter.WriteEndElement();
            }
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            // nothing to do here, the value for a variable might contain
            // and additional element which represents a datatype.
            // but this is referenced by the variable and exported separately
            // for that reason we do not need to care about exporting the
            // datatypes itself.
        }

        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            // No related nodes are affected
            // the datatypenode is currently not exported by the value
            // rather it is exported with the variable of which this value is part of.
        }
    }

    /// <summary>
    /// A description of an array element that can be exported separately.
    /// </summary>
    internal class OpcUaVariableValueEnumElement : AbstractOpcUaVariableValueArrayElement
    {
        /// <summary>
        /// type of enum value.
        /// </summary>
        private string m_ValueType;
        /// <summary>
        /// display name of the enum value.
        /// </summary>
        private string m_ValueDisplayName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayName">string representation of the value. (Usually this is what the user sees)</param>
        /// <param name="value">value of the enum</param>
        /// <param name="baseTypeId"></param>
        /// <param name="valueDataType">Datatype of the value.</param>
        /// <param name="description"></param>
        internal OpcUaVariableValueEnumElement(string displayName, string value, string baseTypeId = "DefaultXML", string valueDataType = "EnumValueType", string description = "") :
            base(baseTypeId, value)
        {
            if (string.IsNullOrEmpty(displayName))
            {
                throw new System.ArgumentNullException(nameof(displayName));
            }

            if (string.IsNullOrEmpty(valueDataType))
            {
                throw new System.ArgumentNullException(nameof(valueDataType));
            }

            // valueDataType must name a known node. Its alias id becomes the element name inside
            // Body, for example EnumValueType.
            var valueDataTypeNode = OpcUAKnownNodes.GetKnownNode(valueDataType);

            this.m_ValueType = valueDataTypeNode.AliasNodeId;
            this.m_ValueDisplayName = displayName;
        }

        protected override void ExportSubElementBody_ArrayElementValue(XmlWriter xmlWriter)
        {
            // The body is written as Value, then DisplayName/Text, then an empty Description. The
            // description argument of the constructor is not written.
            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, this.m_ValueType, this.ValueSubElementTypeUri);

            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, "Value", this.ValueSubElementTypeUri);
            xmlWriter.WriteValue(this.Value);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, "DisplayName", this.ValueSubElementTypeUri);
            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, "Text", this.ValueSubElementTypeUri);
            xmlWriter.WriteValue(this.m_ValueDisplayName);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement(this.ValueSubElementTypePrefix, "Description", this.ValueSubElementTypeUri);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
        }
    }
}
