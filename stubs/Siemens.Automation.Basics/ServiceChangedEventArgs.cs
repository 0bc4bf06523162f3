// Stands in for the host framework's arguments of a service added to or removed from a working context.
namespace Siemens.Automation.Basics
{
    public class ServiceChangedEventArgs : System.EventArgs
    {
        public ServiceChangedEventArgs(object serviceInstance)
        {
            ServiceInstance = serviceInstance;
        }

        /// <summary>The service that was added or removed.</summary>
        public object ServiceInstance { get; }
    }
}
