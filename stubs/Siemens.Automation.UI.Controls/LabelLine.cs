// Stands in for the host framework's Siemens.Automation.UI.Controls class LabelLine, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public enum LabelLine
    {
        None,
        NoLabelLine = None,
        LabelLineNone = None,
        Empty = None,
        Single,
        SingleLine = Single,
        OneLabelLine = Single,
        Double,
        DoubleLine = Double,
        MultiLine,
        DownLine,
        NonSelectable,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        One = 6,
        SingleLineEllipsis = 7,
        Two = 8,
        // As the S7-1500 trace (076) names the automatic layout of single lines.
        LayoutAutoLinesSingle = 9,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Fix2 = 10,
        MultipleLines = 11,
        OneLine = 12,
        TwoLines = 13,
    }
}
