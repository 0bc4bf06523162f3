// Stands in for the host framework's SiemensComponent annotation: marks a class as a component of the
// object frame's meta contracts.
using System;

namespace Siemens.Automation.ObjectFrame.Meta.Contracts.Annotations
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class SiemensComponentAttribute : Attribute
    {
    }
}
