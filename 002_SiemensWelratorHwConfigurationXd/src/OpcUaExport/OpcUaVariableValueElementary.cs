/*
 * Writes one OPC UA variable value as a single XML element named after the data type's base OPC
 * type.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    internal class OpcUAVariableValueElementary : AbstractOpcUAVariableValueElement
    {
        internal OpcUAVariableValueElementary(string value)
            : base(value, hasMultipleValues:
                  false
                  )
        {
        }

        #region Properties

        // No sub elements for this data type
        internal override string MultipleValuesSubElementName => null;

        #endregion

        #region Public methods

        internal override void Export(XmlWriter xmlWriter, AbstractOpcUATypeNode dataType)
        {
            // Checked before CanExport, so a null type throws even when nothing would be written.
            if (dataType == null)
            {
                throw new ArgumentNullException("dataType");
            }

            if (!CanExport())
            {
                return;
            }

            // Stored in ValueType before writing, which then names the element and keeps that name
            // after Export returns.
            ValueType = dataType.References.GetBaseOpcType();
            xmlWriter.WriteStartElement(ValueSubElementTypePrefix, ValueType, ValueSubElementTypeUri);
            xmlWriter.WriteValue(Value);
            xmlWriter.WriteEndElement();
        }
        #endregion
    }

}
