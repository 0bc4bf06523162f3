/*
 * Binds the generic base configuration comparer to the standard configuration container and
 * supplies a matching container comparer built from the same working context and device
 * information.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model;

namespace Siemens.TechTrace.Device.Plc.S71500.Compare.Standard
{
    internal class StandardConfigurationComparer : BaseConfigurationComparer<Configuration.Standard.ConfigurationContainer, StandardConfigurationContainerComparer>
    {
        public StandardConfigurationComparer(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
            : base(workingContext, deviceInformation)
        {
        }

        /// <summary>
        /// Each call builds a new comparer instead of reusing one, passing on the context and
        /// device information this constructor gave the base.
        /// </summary>
        protected override StandardConfigurationContainerComparer CreateConfigurationContainerComparer()
        {
            return new StandardConfigurationContainerComparer(WorkingContext, DeviceInformation);
        }
    }
}
