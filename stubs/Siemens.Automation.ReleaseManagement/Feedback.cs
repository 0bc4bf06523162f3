// Stands in for the host framework's Siemens.Automation.ReleaseManagement class Feedback, as the PLC languages name it.
namespace Siemens.Automation.ReleaseManagement
{
    public class Feedback
    {
    }
}
