// Stands in for the host framework's object frame: an attribute set of the meta model, with its
// attributes by name.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IAttributeSetInfo
    {
        AttributeSetId Id { get; }

        /// <summary>Whether the set is an expando set, whose attributes are known by name only.</summary>
        bool IsExpando { get; }

        string Name { get; }

        /// <summary>The full name of the set's interface (as <see cref="Name"/> gives it).</summary>
        string FullName { get; }

        /// <summary>The attributes by name, and by their slot in the set.</summary>
        AttributeInfoCollection Attributes { get; }

        /// <summary>The package the attribute set comes from (the assembly of its interface).</summary>
        IPackageInfo Package { get; }
    }
}
