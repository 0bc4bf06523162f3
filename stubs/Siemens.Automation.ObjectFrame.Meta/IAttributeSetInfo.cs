// Stands in for the host framework's object frame: the meta information of an attribute set: its
// attributes by name.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeSetInfo
    {
        string Name { get; }

        IReadOnlyDictionary<string, IAttributeInfo> Attributes { get; }
    }
}
