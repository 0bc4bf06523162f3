// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.INameService.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public interface INameService
    {
    }
}
