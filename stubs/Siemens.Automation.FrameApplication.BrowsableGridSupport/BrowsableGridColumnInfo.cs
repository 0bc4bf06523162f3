// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport class BrowsableGridColumnInfo, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class BrowsableGridColumnInfo
    {
    }
}
