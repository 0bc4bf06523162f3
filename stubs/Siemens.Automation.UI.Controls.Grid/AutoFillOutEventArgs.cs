// Stand-in for the host framework: a grid's auto fill out of an area, and how it fills.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class AutoFillOutEventArgs : System.EventArgs
    {
        public AutoFillOutEventArgs(AreaDescription autoFillOutArea)
        {
            AutoFillOutArea = autoFillOutArea;
        }

        public AreaDescription AutoFillOutArea { get; }

        public AutoFilloutMode FillOutMode { get; set; }
    }
}
