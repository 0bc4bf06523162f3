/*
 * Takes a read-only snapshot of an IO device for display once its watchdog factor has been
 * adapted. The name comes from the device found by navigating up from the IO device's config
 * object. The station number and watchdog factor come from the IO device's own config attributes.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

    internal class AutomaticAdaptedWatchdogDto : IAutomaticAdaptedWatchdogDto
    {
        public string NameOfDevice { get; }

        public int StationNumber { get; }

        public long AdaptedWatchdogFactor { get; }

        public AutomaticAdaptedWatchdogDto(ICoreObject ioDevice)
        {
            if (ioDevice == null)
            {
                throw new ArgumentNullException("ioDevice");
            }

            IConfigBase ioDeviceConfig = ioDevice.GetConfigObject();
            string nameOfIODevice = NavigationUtilities.GetDevice(ioDeviceConfig).AttributeAccess.GetAnyAttribute(
                "Name", new AttributeAccessCode(), string.Empty);
            // -1 is passed as the fallback for both numeric attributes. All values are fixed at
            // construction, so a DTO built before the factor is written would still show the old
            // factor.
            int stationNumberOfIODevice = ioDeviceConfig.AttributeAccess.GetAnyAttribute(
                "PnStationNumber", new AttributeAccessCode(), -1);
            long adaptedWatchdogFactor = ioDeviceConfig.AttributeAccess.GetAnyAttribute(
                "PnIoWatchdogFactor", new AttributeAccessCode(), -1L);

            NameOfDevice = nameOfIODevice;
            StationNumber = stationNumberOfIODevice;
            AdaptedWatchdogFactor = adaptedWatchdogFactor;
        }
    }
}
