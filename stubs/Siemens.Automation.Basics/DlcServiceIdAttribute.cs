// Stands in for the host framework's DlcServiceId attribute: the service id under which the framework
// loads a DLC class and under which an interface asks for it.
using System;

namespace Siemens.Automation.Basics
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class DlcServiceIdAttribute : Attribute
    {
        public DlcServiceIdAttribute(string serviceId)
        {
            ServiceId = serviceId;
        }

        public string ServiceId { get; }
    }
}
