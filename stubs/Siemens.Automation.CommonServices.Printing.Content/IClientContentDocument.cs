// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content interface IClientContentDocument, as the PLC languages name it.
// The document a printing client fills: its settings, and the content items (XML written by the client, or tables) it adds.
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Service;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public interface IClientContentDocument
    {
        IDocumentationAttributes DocumentationAttributes { get; }

        XmlWriter CreateClientContentItem(string name);

        void AddClientContentItem(XmlWriter item);

        void AddClientContentItem(SingleFragmentTable table);

        void AddClientContentItem(ClientContentItem item);
    }
}
