// Stands in for the host framework's Siemens.Automation.XRef.Data attribute BrowsableTypeMapping: the browsable
// types (by type name) a cross-reference extension class handles.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.XRef.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BrowsableTypeMappingAttribute : Attribute
    {
        public BrowsableTypeMappingAttribute(params string[] browsableTypes)
        {
            BrowsableTypes = browsableTypes;
        }

        public IEnumerable<string> BrowsableTypes { get; }
    }
}
