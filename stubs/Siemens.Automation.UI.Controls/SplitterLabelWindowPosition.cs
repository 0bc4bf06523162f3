// Stand-in for the host framework: Siemens.Automation.UI.Controls enum SplitterLabelWindowPosition, the side the speedy
// splitter's label window stands on (its owners name it Left/Right or Minimized/Maximized).
namespace Siemens.Automation.UI.Controls
{
    public enum SplitterLabelWindowPosition
    {
        Left,
        Right,
        Minimized,
        Maximized
    }
}
