// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ProxyRoot, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    /// <summary>Root of a local (proxy) object tree whose objects take ids from a set range.</summary>
    public class ProxyRoot : System.IDisposable
    {
        private uint m_NextRid;
        private uint m_LastRid;
        private readonly System.Collections.Generic.Dictionary<uint, Object> m_Objects = new System.Collections.Generic.Dictionary<uint, Object>();

        /// <summary>
        /// The object of the id created below the root; fails with code -12 (no such object) where there is none.
        /// </summary>
        public Error GetObjectFromID(uint rid, ref Object foundObject)
        {
            if (m_Objects.TryGetValue(rid, out Object existing))
            {
                foundObject = existing;
                return new Error();
            }
            return Error.NoSuchObject(rid);
        }

        /// <summary>The object of the id created below the root, held by the guard (code -12 where there is none).</summary>
        public Error GetObjectFromID(uint rid, ref GuardedObject guardedObject)
        {
            Object found = null;
            Error error = GetObjectFromID(rid, ref found);
            if (!error.Failed)
            {
                if (guardedObject == null)
                {
                    guardedObject = new GuardedObject();
                }
                guardedObject.SetGuardedObject(found);
            }
            return error;
        }

        /// <summary>Sets the range the ids of new objects come from.</summary>
        public void SetRIDRange(uint firstRid, uint lastRid)
        {
            m_NextRid = firstRid;
            m_LastRid = lastRid;
        }

        /// <summary>Creates a child object of the given class; fails once the id range is used up.</summary>
        public Error CreateChildObject(Rid classRid, ref Object newObject, Composition composition, ObjectPlacement placement, Rid compositionRid)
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

        public void Dispose()
        {
        }
    }
}
