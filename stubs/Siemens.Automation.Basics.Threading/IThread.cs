// Stands in for the host framework's Siemens.Automation.Basics.Threading interface IThread, as the PLC languages name it.
namespace Siemens.Automation.Basics.Threading
{
    public interface IThread
    {
    }
}
