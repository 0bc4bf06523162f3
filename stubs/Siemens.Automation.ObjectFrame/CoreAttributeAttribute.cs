// Stands in for the host framework's object frame: marks an attribute of a generated attribute set with its
// flags and the value it has until one is set.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class CoreAttributeAttribute : Attribute
    {
        public CoreAttributeAttribute(CoreAttribute flags)
        {
            Flags = flags;
        }

        public CoreAttribute Flags { get; }

        public object DefaultValue { get; set; }
    }
}
