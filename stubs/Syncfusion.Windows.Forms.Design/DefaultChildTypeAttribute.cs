// Stands in for the Syncfusion control library (no registry serves it): names the type of child a
// designer adds to a container control.
using System;

namespace Syncfusion.Windows.Forms.Design
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultChildTypeAttribute : Attribute
    {
        public DefaultChildTypeAttribute(Type childType)
        {
            ChildType = childType;
        }

        public Type ChildType { get; }
    }
}
