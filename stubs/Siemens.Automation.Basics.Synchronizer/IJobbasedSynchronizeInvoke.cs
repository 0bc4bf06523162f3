// Stands in for the host framework's Siemens.Automation.Basics.Synchronizer interface IJobbasedSynchronizeInvoke.
namespace Siemens.Automation.Basics.Synchronizer
{
    public interface IJobbasedSynchronizeInvoke
    {
    }
}
