// Stands in for the host framework's Siemens.Automation.Basics.Threading interface IThreadFactory: creates and
// starts a worker thread from a thread configuration.
namespace Siemens.Automation.Basics.Threading
{
    public interface IThreadFactory
    {
        IThread Create(ThreadConfiguration configuration);
    }
}
