// Stand-in for the host framework: the object frame's relations of an object type, as the meta model lists them.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IRelationInfoCollection : IEnumerable<IRelationInfo>
    {
        int Count { get; }

        /// <summary>The relation of the name (or full name); null where the collection holds none.</summary>
        IRelationInfo this[string name] { get; }
    }
}
