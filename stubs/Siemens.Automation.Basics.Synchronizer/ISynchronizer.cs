// Stands in for the host framework's Siemens.Automation.Basics.Synchronizer interface ISynchronizer, as the PLC languages name it.
namespace Siemens.Automation.Basics.Synchronizer
{
    public interface ISynchronizer
    {
        bool IsOperational { get; }
    }
}
