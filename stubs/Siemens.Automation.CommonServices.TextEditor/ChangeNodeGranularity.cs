// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor enum ChangeNodeGranularity, as the PLC languages name it:
// the unit a change range covers.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public enum ChangeNodeGranularity
    {
        Line,
        TokenGranularity,
        UnitGranularity,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Character = 3,
        ResultUnknown = 4,
    }
}
