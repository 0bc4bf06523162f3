// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ClientSession, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ClientSession : System.IDisposable
    {
        /// <summary>The callback of a subscription: the result, the subscribed object and how many of its elements changed.</summary>
        public delegate void NoticeCBHandler(ServiceCBData callbackData, Object subscriptionObject, int changedElements);

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
