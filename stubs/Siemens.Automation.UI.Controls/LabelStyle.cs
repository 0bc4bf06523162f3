// Stand-in for the host framework: how a label of the UI controls looks.
namespace Siemens.Automation.UI.Controls
{
    public enum LabelStyle
    {
        Standard,
        OnlineHelp
    }
}
