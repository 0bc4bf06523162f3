// Stands in for the host framework's Siemens.Automation.Basics attribute Inject: marks the constructor through which
// the framework's resolver creates a class and hands in its dependencies.
using System;

namespace Siemens.Automation.Basics
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class InjectAttribute : Attribute
    {
    }
}
