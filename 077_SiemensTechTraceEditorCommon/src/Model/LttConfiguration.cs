using Siemens.Automation.ObjectFrame;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// A long-term trace configuration of the trace model: a <see cref="TraceConfiguration"/> whose samples go to files in
    /// a folder, each file named after the device and the configuration (device name, underscore, configuration name, as
    /// the device side's file name rule counts them).
    /// </summary>
    public class LttConfiguration : TraceConfiguration, ILttConfiguration
    {
        public LttConfiguration(ICoreObject deviceCoreObject, ICoreObject traceCoreObject, string traceClientId)
            : base(deviceCoreObject, traceCoreObject, traceClientId)
        {
        }

        public string FolderPath { get; set; } = string.Empty;

        public string FileNamePrefix => (AttributeSetHelper.Instance.GetAttributeSet<ICoreAttributes>(DeviceCoreObject)?.Name ?? string.Empty) + "_" + ConfigurationName;
    }
}
