/*
 * Writes one table's core attributes as an ICoreAttributes element. The element carries creation
 * and modification times as UTC attributes, Name and Author child elements, and a Comment element
 * with one Text child per culture. A null table or core object throws. When the core object has no
 * attribute set, nothing is written at all.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Export.Xml
{
    class VatTableCoreAttributesXmlExporter : IVatTableXmlExporter
    {
        public void Export(IVarTableStorage sourceTable, XmlWriter writer)
        {
            // check and get attribute set
            if (sourceTable == null)
            {
                throw new System.ArgumentNullException("sourceTable");
            }
            if (sourceTable.CoreObject == null)
            {
                throw new System.ArgumentException("The core object of source table is null!", "sourceTable");
            }

            var attributeSet = sourceTable.CoreObject.GetAttributeSet<ICoreAttributes>();
            if (attributeSet == null)
            {
                return;
            }

            // now write the Core attribute data
            writer.WriteStartElement("ICoreAttributes");

            // Both attributes are written before any child element, because XmlWriter only accepts
            // attributes before the element's content starts.
            writer.WriteAttributeString("CreationTime", XmlConvert.ToString(attributeSet.CreationTime, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("ModifiedTime", XmlConvert.ToString(attributeSet.ModifiedTime, XmlDateTimeSerializationMode.Utc));

            writer.WriteElementString("Name", sourceTable.Name);
            writer.WriteElementString("Author", sourceTable.Author);

            this.WriteComment(attributeSet.Comment, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// A null text writes no Comment element; otherwise each culture becomes a Text element
        /// whose Culture attribute holds the culture name.
        /// </summary>
        private void WriteComment(CoreTextAttribute coreText, XmlWriter writer)
        {
            if (coreText == null)
            {
                return;
            }

            writer.WriteStartElement("Comment");
            CultureInfo[] cultures = coreText.GetAllCultures();
            foreach (var culture in cultures)
            {
                writer.WriteStartElement("Text");
                writer.WriteAttributeString("Culture", culture.Name);
                string comment = coreText[culture];
                // WriteString escapes XML markup characters in the comment text.
                writer.WriteString(comment);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
