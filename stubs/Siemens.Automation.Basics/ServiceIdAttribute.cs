// Stands in for the host framework's ServiceId attribute: on a constructor parameter of a DLC it names
// the service id under which the framework resolves that parameter.
using System;

namespace Siemens.Automation.Basics
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
    public sealed class ServiceIdAttribute : Attribute
    {
        public ServiceIdAttribute(string serviceId)
        {
            ServiceId = serviceId;
        }

        public string ServiceId { get; }
    }
}
