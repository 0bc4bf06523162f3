// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class Cell: a cell of a row of a printed table.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public abstract class Cell
    {
    }
}
