// Stands in for the host framework's Siemens.Automation.UI.Controls class SplitterBase, as the PLC languages name it:
// a splitter (its SplitPosition the WinForms splitter's) with the least, usual and greatest place it may stand.
namespace Siemens.Automation.UI.Controls
{
    public class SplitterBase : System.Windows.Forms.Splitter
    {
        public int MinimumPosition { get; set; }

        public int NormalPosition { get; set; }

        public int MaximumPosition { get; set; }
    }
}
