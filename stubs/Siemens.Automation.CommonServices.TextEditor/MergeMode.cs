// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor enum MergeMode, as the PLC languages
// name it: how a compare view of two text editors merges; no caller names a mode.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public enum MergeMode
    {
    }
}
