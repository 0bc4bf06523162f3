// Stands in for the host framework's Siemens.Automation.ObjectFrame interface IToolManagementService.
namespace Siemens.Automation.ObjectFrame
{
    public interface IToolManagementService
    {
    }
}
