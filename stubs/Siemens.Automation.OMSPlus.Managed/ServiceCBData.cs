// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ServiceCBData, as the PLC languages name it:
// what the device answered to a request (handed to its callback).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ServiceCBData
    {
        /// <summary>The result of the request.</summary>
        public Error Result { get; set; } = new Error();

        /// <summary>The details the device gave with a failure (null where it gave none).</summary>
        public ResponseExtension ResponseExtension { get; set; }
    }
}
