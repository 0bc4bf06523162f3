// Stands in for the Syncfusion control library (no registry serves it): marks a member that the
// library's reference documentation leaves out. It changes nothing at run time.
using System;

namespace Syncfusion.Documentation
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class DocumentationExcludeAttribute : Attribute
    {
    }
}
