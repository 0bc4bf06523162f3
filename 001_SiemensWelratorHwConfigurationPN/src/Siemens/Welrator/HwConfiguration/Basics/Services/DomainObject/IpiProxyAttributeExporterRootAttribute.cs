using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>
    /// Marks the class that exports and imports the attributes of the IPI proxy of a module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IpiProxyAttributeExporterRootAttribute : Attribute
    {
    }
}
