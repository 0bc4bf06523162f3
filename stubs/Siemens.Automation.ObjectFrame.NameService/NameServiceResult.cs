// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.NameServiceResult.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public struct NameServiceResult
    {
    }
}
