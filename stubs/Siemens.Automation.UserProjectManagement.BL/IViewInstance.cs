// Stands in for the host framework's Siemens.Automation.UserProjectManagement.BL interface IViewInstance.
namespace Siemens.Automation.UserProjectManagement.BL
{
    public interface IViewInstance
    {
    }
}
