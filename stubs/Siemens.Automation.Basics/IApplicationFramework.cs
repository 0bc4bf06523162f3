// Stands in for the host framework's Siemens.Automation.Basics interface IApplicationFramework.
namespace Siemens.Automation.Basics
{
    public interface IApplicationFramework
    {
    }
}
