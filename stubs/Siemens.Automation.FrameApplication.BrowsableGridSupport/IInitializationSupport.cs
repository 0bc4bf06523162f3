// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport interface IInitializationSupport, as the PLC languages name it.
using Siemens.Automation.UI.Controls.Grid;
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public interface IInitializationSupport
    {
        void SetLayout(Grid grid);
    }
}
