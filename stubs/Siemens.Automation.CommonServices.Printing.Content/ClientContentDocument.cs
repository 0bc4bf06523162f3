// Stands in for the host framework's documentation service: the document (IClientContentDocument) it hands a printing
// client for one part of a printout, under the printout's settings; it keeps the items the client adds, in their order
// (a heading or other item, a table, or an XML item the client wrote into the writer the document made), for the
// renderer to lay out.
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Service;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public sealed class ClientContentDocument : IClientContentDocument
    {
        readonly Dictionary<XmlWriter, KeyValuePair<string, StringBuilder>> m_Writers = new Dictionary<XmlWriter, KeyValuePair<string, StringBuilder>>();
        readonly List<object> m_Items = new List<object>();

        public ClientContentDocument(IDocumentationAttributes documentationAttributes)
        {
            DocumentationAttributes = documentationAttributes;
        }

        public IDocumentationAttributes DocumentationAttributes { get; }

        /// <summary>The items added: ClientContentItem, SingleFragmentTable, or an XML item as its name and its XML.</summary>
        public IReadOnlyList<object> Items => m_Items;

        public XmlWriter CreateClientContentItem(string name)
        {
            var text = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment });
            m_Writers.Add(writer, new KeyValuePair<string, StringBuilder>(name, text));
            return writer;
        }

        /// <summary>Adds the item written into a writer this document made; one it did not make is refused.</summary>
        public void AddClientContentItem(XmlWriter item)
        {
            if (item == null || !m_Writers.TryGetValue(item, out KeyValuePair<string, StringBuilder> written))
            {
                throw new InvalidWriteOperationException("the XML item was not made by this document");
            }
            item.Flush();
            m_Writers.Remove(item);
            m_Items.Add(new KeyValuePair<string, string>(written.Key, written.Value.ToString()));
        }

        public void AddClientContentItem(SingleFragmentTable table) => m_Items.Add(table);

        public void AddClientContentItem(ClientContentItem item) => m_Items.Add(item);
    }
}
