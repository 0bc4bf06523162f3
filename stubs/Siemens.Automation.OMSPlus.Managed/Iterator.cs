// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Iterator, as the PLC languages name it:
// the iterator over the children of an OMS+ object (not the object frame's query iterator).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Iterator : System.IDisposable
    {
        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
