// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class ClientContentItem: a piece
// of content a printing client adds to its document (e.g. a heading, ClientSubsection).
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public abstract class ClientContentItem
    {
    }
}
