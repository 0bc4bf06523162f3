// Stands in for the host framework's Siemens.Automation.UI.Controls.MessageBoxButtons.
namespace Siemens.Automation.UI.Controls
{
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        // The spelling the safety parts give OK.
        Ok = OK,
    }
}
