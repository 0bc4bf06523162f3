// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Object, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Object : System.IDisposable
    {
        /// <summary>The object's name.</summary>
        public string Name { get; set; }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
