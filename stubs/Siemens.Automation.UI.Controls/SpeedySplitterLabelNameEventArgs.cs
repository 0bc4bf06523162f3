// Stand-in for the host framework: Siemens.Automation.UI.Controls class SpeedySplitterLabelNameEventArgs, what the
// speedy splitter asks its owner when it moves to a side: the label to show there (LabelName, owner may set it).
namespace Siemens.Automation.UI.Controls
{
    public class SpeedySplitterLabelNameEventArgs : System.EventArgs
    {
        public SpeedySplitterLabelNameEventArgs(SplitterLabelWindowPosition labelPosition, string labelName)
        {
            LabelPosition = labelPosition;
            LabelName = labelName;
        }

        public SplitterLabelWindowPosition LabelPosition { get; }

        public string LabelName { get; set; }
    }
}
