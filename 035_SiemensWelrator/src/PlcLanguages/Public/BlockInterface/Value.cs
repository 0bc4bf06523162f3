using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// A value stored for a member path (initial, actual or monitor value): its kind, the text shown for it
    /// and the change count kept for undo.
    /// </summary>
    public abstract class Value
    {
        protected Value(ValueKind kind, string displayText, uint changeCount)
        {
            Kind = kind;
            DisplayText = displayText;
            ChangeCount = (ushort) changeCount;
        }

        public ValueKind Kind { get; }

        /// <summary>The text shown for the value (for a constant, its name).</summary>
        public string DisplayText { get; }

        public uint ChangeCount { get; set; }

        public bool IsConstant => Kind == ValueKind.Constant;

        public bool IsBulkValue => Kind == ValueKind.BulkValue;

        internal virtual bool HasLocalScope => false;

        /// <summary>The value as text.</summary>
        public abstract string GetStringValue();

        /// <summary>Writes what the kind of value stores besides path and change count.</summary>
        protected abstract void WriteAdditionalData(XmlWriter writer);

        /// <summary>Whether both are of the same kind and give the same text.</summary>
        public virtual bool IsEqual(Value value)
        {
            return value != null && value.Kind == Kind && value.GetStringValue() == GetStringValue() &&
                value.DisplayText == DisplayText;
        }

        /// <summary>Writes the value as a "V" element for the member path.</summary>
        public void ToXml(XmlWriter writer, string path)
        {
            writer.WriteStartElement("V");
            writer.WriteAttributeString("p", path);
            writer.WriteAttributeString("h", ChangeCount.ToString(CultureInfo.InvariantCulture));
            WriteAdditionalData(writer);
            writer.WriteEndElement();
        }

        public override string ToString()
        {
            return GetStringValue();
        }
    }
}
