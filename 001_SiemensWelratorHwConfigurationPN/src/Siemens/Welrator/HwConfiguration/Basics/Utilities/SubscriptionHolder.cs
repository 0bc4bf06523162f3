using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Holds how to end a subscription (e.g. to an attribute change) so that it is ended once, when asked.
    /// </summary>
    public sealed class SubscriptionHolder
    {
        private Action m_Unsubscribe;

        private SubscriptionHolder(Action unsubscribe)
        {
            m_Unsubscribe = unsubscribe;
        }

        public static SubscriptionHolder Create(Action unsubscribe)
        {
            return new SubscriptionHolder(unsubscribe ?? throw new ArgumentNullException(nameof(unsubscribe)));
        }

        /// <summary>Ends the subscription; later calls do nothing.</summary>
        public void Unsubscribe()
        {
            Action unsubscribe = m_Unsubscribe;
            m_Unsubscribe = null;
            unsubscribe?.Invoke();
        }
    }
}
