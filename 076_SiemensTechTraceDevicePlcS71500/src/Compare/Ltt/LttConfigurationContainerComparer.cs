/*
 * Compares the Ltt part of two configurations after both are loaded into LttConfigurationContainer
 * objects. The sample-event settings and the configuration folder path must both match, and the
 * hash uses the same two values.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Ltt
{
    using Siemens.Automation.Basics;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration;
    using Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System.Collections.Generic;

    /// <summary>
    /// Ltt configuration container comparer implementation
    /// </summary>
    internal class LttConfigurationContainerComparer : BaseConfigurationContainerComparer<LttConfigurationContainer>
    {
        /// <summary>
        /// Typed by the base sample-event interface but filled with the Ltt sample-event comparer.
        /// It is built once and shared by OnEquals and OnGetHashCode.
        /// </summary>
        private readonly IEqualityComparer<IBaseDeviceConfigurationSampleEvent> m_SampleEventComparer;

        public LttConfigurationContainerComparer(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
            : base(workingContext, deviceInformation)
        {
            this.m_SampleEventComparer = new LttDeviceConfigurationSampleEventComparer();
        }

        protected override LttConfigurationContainer CreateConfigurationContainer(ITraceConfigurationReadOnly configuration)
        {
            // The configuration argument is not used here; the base class reads it into the
            // container afterwards. The comparer passes itself as the first argument, so its
            // GetService, which returns the working context, is what the container receives.
            return new LttConfigurationContainer(this, this.DeviceInformation, true, false, false);
        }

        protected override bool OnEquals(LttConfigurationContainer configurationContainer1, LttConfigurationContainer configurationContainer2)
        {
            // The sample events are compared first, and the folder paths are then compared with
            // ==.
            return this.m_SampleEventComparer.Equals(configurationContainer1.DeviceConfigurationSampleEvent, configurationContainer2.DeviceConfigurationSampleEvent) && configurationContainer1.LttConfigurationFolderPath.FolderPath == configurationContainer2.LttConfigurationFolderPath.FolderPath;
        }

        protected override int OnGetHashCode(LttConfigurationContainer configurationContainer)
        {
            return this.m_SampleEventComparer.GetHashCode(configurationContainer.DeviceConfigurationSampleEvent) ^ configurationContainer.LttConfigurationFolderPath.FolderPath.GetHashCode();
        }
    }
}
