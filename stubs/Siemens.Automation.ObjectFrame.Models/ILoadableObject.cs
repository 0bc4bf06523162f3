// Stands in for the host framework's Siemens.Automation.ObjectFrame.Models interface ILoadableObject, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Models
{
    public interface ILoadableObject
    {
    }
}
