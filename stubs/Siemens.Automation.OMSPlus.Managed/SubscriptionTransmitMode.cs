// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum SubscriptionTransmitMode: when the device sends
// the value of a subscribed attribute.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum SubscriptionTransmitMode : byte
    {
        TRANSMIT_MODE_ON_CHANGE = 1,
    }
}
