// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ClientSession, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ClientSession : System.IDisposable
    {
        /// <summary>The callback of a subscription: the result, the subscribed object and how many of its elements changed.</summary>
        public delegate void NoticeCBHandler(ServiceCBData callbackData, Object subscriptionObject, int changedElements);

        /// <summary>The root of the session's local (proxy) object tree.</summary>
        public ProxyRoot ProxyObjectRoot { get; } = new ProxyRoot();

        /// <summary>
        /// Reads the object of the id on the device into <paramref name="onlineObject"/>; the stand-in session is connected
        /// to no device, so exploring fails.
        /// </summary>
        public Error Explore(Rid rid, bool recursive, Object onlineObject, ref int count)
        {
            return new Error { CodeNumber = 1, DebugInfo = "Explore " + rid?.RID + ": the session is connected to no device." };
        }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
