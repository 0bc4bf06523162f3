// Stands in for the host framework's object frame: the root objects of a persistence, by name.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public interface IRootObjectCollection : IEnumerable<ICoreObject>
    {
        /// <summary>The root object of that name; null where none is kept.</summary>
        ICoreObject this[string name] { get; }

        void Add(string name, ICoreObject rootObject);

        ICoreObject GetObject(string name, bool throwIfMissing);
    }
}
