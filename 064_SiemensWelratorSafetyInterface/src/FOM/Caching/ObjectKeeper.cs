/*
 * Keeps references to the most recently marked objects in a fixed-size ring buffer that overwrites
 * its oldest slot, until CleanCache drops them all.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.FOM.Caching
{
    public class ObjectKeeper : IObjectKeeper
    {
        private readonly int m_ObjectCount;
        private IFObject[] m_StoredObjects;
        private int m_Position;

        public ObjectKeeper(int count = 256)
        {
            // Capacity never falls below 16, so a count of 4 still gives 16 slots.
            m_ObjectCount = Math.Max(16, count);
            m_StoredObjects = new IFObject[m_ObjectCount];
        }

        public void MarkObject(IFObject fObject)
        {
            m_Position = (m_Position + 1) % m_ObjectCount;
            m_StoredObjects[m_Position] = fObject;
        }

        public void CleanCache()
        {
            m_StoredObjects = new IFObject[m_ObjectCount];
        }
    }
}
