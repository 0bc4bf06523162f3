/*
 * Binds the generic base configuration comparer to the LTT configuration container and supplies a
 * matching container comparer built from the same working context and device information.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model;

namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Ltt
{
    internal class LttConfigurationComparer : BaseConfigurationComparer<Configuration.Ltt.LttConfigurationContainer, LttConfigurationContainerComparer>
    {
        public LttConfigurationComparer(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
            : base(workingContext, deviceInformation)
        {
        }

        /// <summary>
        /// Each call builds a new comparer, passing on the context and device information this
        /// constructor gave the base.
        /// </summary>
        protected override LttConfigurationContainerComparer CreateConfigurationContainerComparer()
        {
            return new LttConfigurationContainerComparer(WorkingContext, DeviceInformation);
        }
    }
}
