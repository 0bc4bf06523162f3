using System;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// A single value of a variable, written as an element named after the built-in type, e.g. &lt;uax:Int16&gt;5&lt;/uax:Int16&gt;.
    /// </summary>
    internal class OpcUAVariableValueElementary : AbstractOpcUAVariableValueElement
    {
        internal OpcUAVariableValueElementary(string value)
            : base(value, false)
        {
        }

        /// <summary>
        /// A single value has no list element.
        /// </summary>
        internal override string MultipleValuesSubElementName => null;

        internal override void Export(XmlWriter xmlWriter, AbstractOpcUATypeNode dataType)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException(nameof(dataType));
            }
            if (!CanExport())
            {
                return;
            }
            // A derived type is written as its base type; a built-in type as itself.
            string baseOpcType = dataType.References.GetBaseOpcType();
            ValueType = string.IsNullOrEmpty(baseOpcType) ? dataType.DisplayName : baseOpcType;
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, ValueType, ValueSubElementTypeUri);
            xmlWriter.WriteValue(Value);
            xmlWriter.WriteEndElement();
        }
    }
}
