// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class OMSVersion, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class OMSVersion : IOMSVersion
    {
        public uint ProjectOMS { get; set; }

        public uint ProjectVersion { get; set; }

        /// <summary>The version text of the device's system.</summary>
        public string SystemVersionString { get; set; } = string.Empty;

        /// <summary>The version text of the project's model on the device.</summary>
        public string ProjectVersionString { get; set; } = string.Empty;
    }
}
