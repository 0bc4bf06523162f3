// Stands in for the host framework's CoreClass attribute: names the core class (the object frame's storage
// type, e.g. CoreXmlBlob) that holds the objects of the marked class.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CoreClassAttribute : Attribute
    {
        public CoreClassAttribute(Type coreClass)
        {
            CoreClass = coreClass;
        }

        public Type CoreClass { get; }
    }
}
