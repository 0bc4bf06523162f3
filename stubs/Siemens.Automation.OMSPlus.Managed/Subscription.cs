// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Subscription, as the PLC languages name it
// (a subscription to attribute changes on a device, created through a client session).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Subscription
    {
    }
}
