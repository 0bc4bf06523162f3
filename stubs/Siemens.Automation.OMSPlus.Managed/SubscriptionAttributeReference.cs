// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class SubscriptionAttributeReference: one attribute
// reference of a subscription as a notice delivers it (its handle, the value sent and whether it was sent).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class SubscriptionAttributeReference
    {
        private readonly uint m_Handle;
        private readonly Value m_TargetValue;
        private bool m_FlagTransmitted;

        public SubscriptionAttributeReference(uint handle, Value targetValue = null, bool transmitted = false)
        {
            m_Handle = handle;
            m_TargetValue = targetValue ?? new Value();
            m_FlagTransmitted = transmitted;
        }

        public Error getHandle(ref uint handle)
        {
            handle = m_Handle;
            return new Error();
        }

        public Error getTargetValue(ref Value value)
        {
            value = m_TargetValue;
            return new Error();
        }

        public bool GetFlagTransmitted()
        {
            return m_FlagTransmitted;
        }

        public void SetFlagTransmitted(bool transmitted)
        {
            m_FlagTransmitted = transmitted;
        }
    }
}
