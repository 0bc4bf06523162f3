// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridCutCopyPaste: which clipboard operations a grid offers.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class GridCutCopyPaste
    {
        public bool AllowCut { get; set; } = true;
        public bool AllowCopy { get; set; } = true;
        public bool AllowPaste { get; set; } = true;
    }
}
