// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class SubscriptionReferenceIterator: walks the attribute
// references of a subscription.
using System.Collections.Generic;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class SubscriptionReferenceIterator : System.IDisposable
    {
        private readonly IList<SubscriptionAttributeReference> m_References;
        private int m_Position;

        public SubscriptionReferenceIterator(IList<SubscriptionAttributeReference> references)
        {
            m_References = references ?? new List<SubscriptionAttributeReference>();
        }

        /// <summary>The reference the iterator stands on; null after the last.</summary>
        public SubscriptionAttributeReference Current => m_Position < m_References.Count ? m_References[m_Position] : null;

        /// <summary>Moves to the next reference (with the flag, to the next one that was sent).</summary>
        public void AdvanceNextTransmitted(bool onlyTransmitted)
        {
            m_Position++;
            while (onlyTransmitted && Current != null && !Current.GetFlagTransmitted())
            {
                m_Position++;
            }
        }

        /// <summary>Ends the iteration; the iterator stands on no reference.</summary>
        public void Cleanup()
        {
            m_Position = m_References.Count;
        }

        public void Dispose()
        {
            Cleanup();
        }
    }
}
