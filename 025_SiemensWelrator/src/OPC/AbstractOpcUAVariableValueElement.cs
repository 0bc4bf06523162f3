using System.Xml;

namespace Siemens.Welrator.OPC
{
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
}
