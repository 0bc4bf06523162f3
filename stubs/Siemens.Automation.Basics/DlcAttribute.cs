// Stands in for the host framework's Dlc attribute: marks a DLC class whose services the framework hands
// to its constructor, and names the id under which the framework loads it.
using System;

namespace Siemens.Automation.Basics
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DlcAttribute : Attribute
    {
        public string Id { get; set; }
    }
}
