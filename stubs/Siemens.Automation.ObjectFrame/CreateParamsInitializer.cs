// Stands in for the host framework's object frame: the attribute values an object is created with, by attribute set
// (full name), as CreateParams.Initializer takes them.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public class CreateParamsInitializer : Dictionary<string, IDictionary<string, object>>
    {
        public CreateParamsInitializer(int capacity)
            : base(capacity)
        {
        }
    }
}
