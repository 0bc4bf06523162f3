// Stands in for the host framework's object frame: the estimate of the memory an object of the model holds.
namespace Siemens.Automation.ObjectFrame.Private
{
    public interface IManagedMemoryInfo
    {
        int GetEstimatedSize();
    }
}
