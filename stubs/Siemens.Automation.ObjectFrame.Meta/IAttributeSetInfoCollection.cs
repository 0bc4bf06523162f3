// Stands in for the host framework's object frame: the attribute sets of an object type, by the full name of the set.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeSetInfoCollection : IEnumerable<IAttributeSetInfo>
    {
        /// <summary>The attribute set of that full name.</summary>
        IAttributeSetInfo this[string attributeSetName] { get; }

        int Count { get; }

        /// <summary>The position of the set of that full name among the type's sets; -1 where the type has none of that name.</summary>
        int GetIndex(string attributeSetName);
    }
}
