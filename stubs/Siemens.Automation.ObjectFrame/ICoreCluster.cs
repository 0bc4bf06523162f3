// Stands in for the host framework's object frame: a cluster of objects loaded together from the store.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreCluster
    {
    }
}
