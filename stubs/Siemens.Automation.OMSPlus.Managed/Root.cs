// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Root, as the PLC languages name it: the
// client root of the device's object model; the stand-in's objects live in memory, so starting its client needs nothing.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Root : System.IDisposable
    {
        /// <summary>Whether the client was started (and not yet released).</summary>
        public bool IsStarted { get; private set; }

        public Error StartClient()
        {
            IsStarted = true;
            return new Error();
        }

        public void Dispose()
        {
            IsStarted = false;
        }
    }
}
