// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content enum TableLayout:
// how a table of a printout is meant to be laid out.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public enum TableLayout
    {
        Portrait,
        MultiColumn,
    }
}
