// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid interface IPrintSupporter: what a
// domain grid hands out for printing - the object it shows and the extractor of its printable content.
using Siemens.Automation.CommonServices.Printing.Content;

namespace Siemens.Automation.DomainServices.DomainGrid
{
    public interface IPrintSupporter
    {
        object ContextObject { get; }

        IDocumentationContentExtractor DomainGridPrintContentExtractor { get; }
    }
}
