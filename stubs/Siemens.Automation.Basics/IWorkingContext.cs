// Stands in for the host framework's Siemens.Automation.Basics.IWorkingContext.
namespace Siemens.Automation.Basics
{
    public interface IWorkingContext
    {
    }
}
