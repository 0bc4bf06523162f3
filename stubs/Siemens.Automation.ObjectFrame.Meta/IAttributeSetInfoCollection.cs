// Stands in for the host framework's object frame: the attribute sets of an object type, by the full name of the set.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeSetInfoCollection : IEnumerable<IAttributeSetInfo>
    {
        /// <summary>The attribute set of that full name.</summary>
        IAttributeSetInfo this[string attributeSetName] { get; }

        int Count { get; }
    }
}
