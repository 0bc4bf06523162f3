// Stands in for the host framework's Siemens.Automation.Basics.Synchronizer interface IJobBarrier: a barrier that keeps other
// jobs out while one job runs; released by disposing it.
namespace Siemens.Automation.Basics.Synchronizer
{
    public interface IJobBarrier : System.IDisposable
    {
    }
}
