// Stands in for the host framework's object frame: the values of one attribute set an object is created with, by
// attribute name.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public class AttributeSetInitializer : Dictionary<string, object>
    {
        public AttributeSetInitializer(int capacity)
            : base(capacity)
        {
        }
    }
}
