// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid event data ColumnHeaderGridOperationEventArgs, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class ColumnHeaderGridOperationEventArgs : System.EventArgs
    {
    }
}
