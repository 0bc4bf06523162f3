// Stands in for the host framework's Siemens.Automation.Basics.IWorkingContextProvider.
namespace Siemens.Automation.Basics
{
    public interface IWorkingContextProvider
    {
        IWorkingContext WorkingContext { get; }
    }
}
