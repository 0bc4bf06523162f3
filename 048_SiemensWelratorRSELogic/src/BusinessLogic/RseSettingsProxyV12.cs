/*
 * Overrides the four CPU stop-on-error flags so that the getters report DefaultSettings values
 * rather than the stored data instance, while the setters still write to the stored instance.
 */
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    public class RseSettingsProxyV12 : RseSettingsProxy
    {
        public override bool CpuInStopByChannelError
        {
            get
            {
                // Because the getter reads the defaults, a value written through the setter is not
                // what a later read returns.
                return DefaultSettings.CpuInStopByChannelError;
            }
            set
            {
                // Runs before the assignment so that the settings data core object is created if
                // needed before the value is stored.
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByChannelError = value;
            }
        }

        public override bool CpuInStopByComponentError
        {
            get
            {
                return DefaultSettings.CpuInStopByComponentError;
            }
            set
            {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByChannelError = value;
            }
        }

        public override bool CpuInStopByRackError
        {
            get
            {
                return DefaultSettings.CpuInStopByRackError;
            }
            set
            {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByChannelError = value;
            }
        }

        public override bool CpuInStopBySubComponentError
        {
            get
            {
                return DefaultSettings.CpuInStopBySubComponentError;
            }
            set
            {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByChannelError = value;
            }
        }
    }
}
