// Stands in for the host framework's object frame: the root objects of a persistence (the project, the library, the
// containers parts keep at the root), by name.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public class RootObjectCollection : IRootObjectCollection
    {
        readonly Dictionary<string, ICoreObject> m_Objects = new Dictionary<string, ICoreObject>();

        /// <summary>Keeps the object as the root object of that name.</summary>
        public void Add(string name, ICoreObject rootObject)
        {
            m_Objects.Add(name, rootObject);
        }

        /// <summary>The root object of that name; null where none is kept (and the flag says not to throw).</summary>
        public ICoreObject GetObject(string name, bool throwIfMissing)
        {
            if (m_Objects.TryGetValue(name, out ICoreObject rootObject))
            {
                return rootObject;
            }
            if (throwIfMissing)
            {
                throw new KeyNotFoundException("No root object " + name + ".");
            }
            return null;
        }

        public ICoreObject this[string name] => GetObject(name, false);

        public IEnumerator<ICoreObject> GetEnumerator() => m_Objects.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
