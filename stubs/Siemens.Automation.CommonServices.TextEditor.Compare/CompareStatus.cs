// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Compare enum CompareStatus: how a line
// of a compared text differs from the other side.
namespace Siemens.Automation.CommonServices.TextEditor.Compare
{
    public enum CompareStatus
    {
        Unchanged,
        Inserted,
        Deleted,
        Modified
    }
}
