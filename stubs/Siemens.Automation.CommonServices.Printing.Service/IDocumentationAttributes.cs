// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service interface
// IDocumentationAttributes: the settings of a printout, by name.
namespace Siemens.Automation.CommonServices.Printing.Service
{
    public interface IDocumentationAttributes
    {
        IDocumentationAttribute this[string attributeName] { get; }

        bool Exists(string attributeName);

        void Add(string attributeName, object value);
    }
}
