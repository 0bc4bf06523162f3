// Stand-in for the host framework: a working context as the container of the platform's services (by name), and
// whether it is detached from its project.
namespace Siemens.Automation.Basics
{
    public interface IPlatformServiceContainer
    {
        /// <summary>The service of the name; null where the container holds none.</summary>
        object GetService(string serviceName);

        /// <summary>Whether the context is detached (its project closed).</summary>
        bool IsDetached { get; }
    }
}
