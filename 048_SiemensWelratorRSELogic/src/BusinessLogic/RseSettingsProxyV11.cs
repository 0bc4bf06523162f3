/*
 * Exposes the four CPU stop-on-error flags as overrides that read and write the stored CPU
 * settings data instance directly.
 */
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    public class RseSettingsProxyV11 : RseSettingsProxy
    {
        public override bool CpuInStopByChannelError
        {
            get
            {
                // Reading goes straight to the data instance and does not create anything first,
                // unlike the setter below.
                return RseCpuSettingsDataInstance.CpuInStopByChannelError;
            }
            set
            {
                // Runs before the assignment so that the settings data core object is created if
                // needed before the value is stored; the other three setters keep this same order.
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByChannelError = value;
            }
        }

        public override bool CpuInStopByComponentError
        {
            get
            {
                return RseCpuSettingsDataInstance.CpuInStopByComponentError;
            }
            set
            {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByComponentError = value;
            }
        }

        public override bool CpuInStopByRackError
        {
            get
            {
                return RseCpuSettingsDataInstance.CpuInStopByRackError;
            }
            set
            {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopByRackError = value;
            }
        }

        public override bool CpuInStopBySubComponentError
        {
            get
            {
                return RseCpuSettingsDataInstance.CpuInStopBySubComponentError;
            }
            set
            {
                CreateRseCpuSettingsDataCoreObjectIfNecessary();
                RseCpuSettingsDataInstance.CpuInStopBySubComponentError = value;
            }
        }
    }
}
