// Stands in for the host framework's Siemens.Automation.ObjectFrame.Consistency.Public.CustomAttributes attribute
// Check: marks a class as a consistency check of core objects, with a description of what it checks.
using System;

namespace Siemens.Automation.ObjectFrame.Consistency.Public.CustomAttributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class CheckAttribute : Attribute
    {
        public CheckAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
