// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace value type FindReplaceDataContainerDefault, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public struct FindReplaceDataContainerDefault
    {
    }
}
