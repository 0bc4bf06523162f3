// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ProxyRoot, as the PLC languages name it:
// the root object of a session's proxy objects, which holds them by their ids.
namespace Siemens.Automation.OMSPlus.Managed
{
    /// <summary>Root of a local (proxy) object tree whose objects take ids from a set range.</summary>
    public class ProxyRoot : Object
    {
        private uint m_NextRid;
        private uint m_LastRid;
        private readonly System.Collections.Generic.Dictionary<uint, Object> m_Objects = new System.Collections.Generic.Dictionary<uint, Object>();

        /// <summary>
        /// The object of the id created below the root; fails with code -12 (no such object) where there is none.
        /// </summary>
        public override Error GetObjectFromID(uint rid, ref Object foundObject)
        {
            if (m_Objects.TryGetValue(rid, out Object existing))
            {
                foundObject = existing;
                return new Error();
            }
            return Error.NoSuchObject(rid);
        }

        /// <summary>Sets the range the ids of new objects come from.</summary>
        public void SetRIDRange(uint firstRid, uint lastRid)
        {
            m_NextRid = firstRid;
            m_LastRid = lastRid;
        }

        /// <summary>Creates a child object of the given class; fails once the id range is used up.</summary>
        public override Error CreateChildObject(Rid classRid, ref Object newObject, Composition composition, ObjectPlacement placement, Rid compositionRid)
        {
            if (m_NextRid >= m_LastRid)
            {
                return new Error { CodeNumber = 1 };
            }

            m_NextRid++;
            newObject = new Object();
            m_Objects[compositionRid?.RID ?? m_NextRid] = newObject;
            return new Error();
        }

        /// <summary>Whether the data the proxy objects read comes little-endian.</summary>
        public bool SourceIsLittleEndian { get; private set; }

        /// <summary>Whether the data the proxy objects write goes little-endian.</summary>
        public bool DestinationIsLittleEndian { get; private set; }

        public Error setSourceEndianess(bool isLittleEndian)
        {
            SourceIsLittleEndian = isLittleEndian;
            return new Error();
        }

        public Error setDestinationEndianess(bool isLittleEndian)
        {
            DestinationIsLittleEndian = isLittleEndian;
            return new Error();
        }

        /// <summary>
        /// Reads the store of a memory card from the drive into the root's objects; the stand-in reaches no memory card and fails.
        /// </summary>
        public Error ReadStore(string driveLetter)
        {
            return new Error { CodeNumber = 1, DebugInfo = "No memory card store can be read from drive " + driveLetter + "." };
        }

        /// <summary>Deletes the object of the root.</summary>
        public override Error DeleteChildObject(IObject childObject)
        {
            foreach (var pair in m_Objects)
            {
                if (ReferenceEquals(pair.Value, childObject))
                {
                    m_Objects.Remove(pair.Key);
                    return new Error();
                }
            }
            return new Error { CodeNumber = -12, DebugInfo = "No such child object." };
        }

        public new void Dispose()
        {
        }
    }
}
