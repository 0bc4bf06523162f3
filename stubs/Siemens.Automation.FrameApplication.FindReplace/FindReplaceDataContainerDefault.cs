// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace class FindReplaceDataContainerDefault, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public class FindReplaceDataContainerDefault
    {
    }
}
