// Stands in for the host framework's object frame: the business logic that writes the description of a host (e.g. the
// system diagnosis graph of a controller) for a platform.
namespace Siemens.Automation.ObjectFrame
{
    public interface IHostDescriptionProvider
    {
        byte[] GetHostDescription(object host, TargetPlattform platform, object options);
    }
}
