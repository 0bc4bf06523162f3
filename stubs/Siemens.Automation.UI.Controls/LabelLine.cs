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
        NonSelectable
    }
}
