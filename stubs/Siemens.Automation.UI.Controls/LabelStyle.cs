// Stand-in for the host framework: how a label of the UI controls looks.
namespace Siemens.Automation.UI.Controls
{
    public enum LabelStyle
    {
        Standard,
        OnlineHelp,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DarkUtility = 2,
        Default = 3,
        Label = 4,
        Normal = 5,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Text = 6,
    }
}
