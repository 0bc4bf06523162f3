// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor enum MergeModeLine, as the PLC
// languages name it: the merge a line of a compare view offers (none, one way, both ways, to the top or the bottom).
namespace Siemens.Automation.CommonServices.TextEditor
{
    public enum MergeModeLine
    {
        NoMerge,
        OneWayMerge,
        TwoWayMerge,
        TopWayMerge,
        BottomWayMerge
    }
}
