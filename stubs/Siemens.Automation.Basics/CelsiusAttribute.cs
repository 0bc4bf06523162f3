// Stands in for the host framework's Celsius attribute: marks a class with the generation of the
// framework it was written for and a description.
using System;

namespace Siemens.Automation.Basics
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class CelsiusAttribute : Attribute
    {
        public int Generation { get; set; }

        public string Description { get; set; }
    }
}
