// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Subscription, as the PLC languages name it
// (a subscription to attribute changes on a device, created through a client session): its name, the attributes it
// refers to and, once downloaded, the id the device gave it.
using System.Collections.Generic;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class Subscription : System.IDisposable
    {
        private readonly List<(Rid ObjectRid, Aid AttributeId, Rid RootRid, int Mode)> m_AttributeReferences = new List<(Rid, Aid, Rid, int)>();

        public string Name { get; set; }

        /// <summary>The id the device gave the subscription when it was downloaded; 0 before.</summary>
        public Rid RID { get; internal set; } = new Rid();

        /// <summary>The cycle time the device checks the subscription's attributes in.</summary>
        public uint CycleTime { get; private set; }

        /// <summary>The subscription object of a notice whose attribute references are iterated.</summary>
        public Object NotifiedObject { get; private set; }

        /// <summary>The subscription refers to the attribute of the object; the position is where it stands in the subscription.</summary>
        public Error AddAttributeReference(ref uint position, Rid objectRid, Aid attributeId, Rid rootRid, int mode)
        {
            m_AttributeReferences.Add((objectRid, attributeId, rootRid, mode));
            position = (uint)(m_AttributeReferences.Count - 1);
            return new Error();
        }

        public Error SetCycleTime(uint cycleTime)
        {
            CycleTime = cycleTime;
            return new Error();
        }

        /// <summary>Takes the subscription object of a notice, whose references are then iterated.</summary>
        public Error SetObject(Object subscriptionObject)
        {
            NotifiedObject = subscriptionObject;
            return new Error();
        }

        /// <summary>An iterator over the attribute references, in the order they were added (each with its position as its handle).</summary>
        public SubscriptionReferenceIterator getAttributeReferenceIterator()
        {
            var references = new List<SubscriptionAttributeReference>();
            for (int i = 0; i < m_AttributeReferences.Count; i++)
            {
                references.Add(new SubscriptionAttributeReference((uint)i));
            }
            return new SubscriptionReferenceIterator(references);
        }

        public void Dispose()
        {
            m_AttributeReferences.Clear();
        }
    }
}
