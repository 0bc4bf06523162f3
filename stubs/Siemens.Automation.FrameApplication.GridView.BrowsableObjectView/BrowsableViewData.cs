// Stands in for the host framework's Siemens.Automation.FrameApplication.GridView.BrowsableObjectView class BrowsableViewData, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.GridView.BrowsableObjectView
{
    public class BrowsableViewData
    {
    }
}
