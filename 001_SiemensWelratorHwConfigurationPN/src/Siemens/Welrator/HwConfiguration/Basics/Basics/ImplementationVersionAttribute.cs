using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Marks a class as the implementation of an interface of a kind (e.g. a BL wrapper) from a version of the
    /// hardware configuration on; a class can implement it for several versions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ImplementationVersionAttribute : Attribute
    {
        public ImplementationVersionAttribute(string kind, string version, Type implementedInterface)
        {
            Kind = kind;
            Version = new Version(version.TrimStart('V', 'v'));
            ImplementedInterface = implementedInterface;
        }

        public string Kind { get; }

        public Version Version { get; }

        public Type ImplementedInterface { get; }
    }
}
