// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content interface IDocumentationContentExtractor, as the PLC languages name it.
using Siemens.Automation.CommonServices.Printing.Service;

namespace Siemens.Automation.CommonServices.Printing.Content
{
    public interface IDocumentationContentExtractor
    {
        /// <summary>Writes the documentation of the object into the document.</summary>
        void GetContent(object contentProvidingObject, IClientContentDocument contentDocument, IDocumentationEventLogger eventLogger);

        /// <summary>The objects below the object that are documented one by one.</summary>
        object[] GetSubstructure(object contentProvidingObject, IDocumentationAttributes documentationAttributes);
    }
}
