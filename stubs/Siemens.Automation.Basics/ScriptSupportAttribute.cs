// Stands in for the host framework's ScriptSupport attribute: whether the marked class is available to
// scripting.
using System;

namespace Siemens.Automation.Basics
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ScriptSupportAttribute : Attribute
    {
        public ScriptSupportUsage Availability { get; set; }
    }
}
