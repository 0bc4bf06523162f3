// Stands in for the host framework's Siemens.Automation.FrameApplication.BrowsableGridSupport class CellEditor, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class CellEditor
    {
    }
}
