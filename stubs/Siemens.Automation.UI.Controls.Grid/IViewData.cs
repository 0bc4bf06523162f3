// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IViewData, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IViewData
    {
    }
}
