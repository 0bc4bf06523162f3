// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Composition, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Composition : System.IDisposable
    {
        /// <summary>Releases the composition (the stand-in holds nothing).</summary>
        public void Dispose()
        {
        }
    }
}
