/*
 * Builds an enabled, read-only string property adapter for the "Mode" column. Its value is a
 * heading text chosen from the interface's communication mode: IDevice mode shows the IDevice
 * heading, and any other mode the controller-device heading.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders
{
    internal class LegacyIoModePropertyAdapterBuilder : ILegacyIoModePropertyAdapterBuilder
    {
        private const string s_IoCommunicationColumnModeIdentifier = "Mode";

        private readonly IInterfaceSubmoduleDto m_InterfaceSubmoduleDto;

        public LegacyIoModePropertyAdapterBuilder(IInterfaceSubmoduleDto interfaceSubmoduleDto)
        {
            m_InterfaceSubmoduleDto = interfaceSubmoduleDto ?? throw new ArgumentNullException(nameof(interfaceSubmoduleDto));
        }

        public IPropertyAdapter Build()
        {
            // PropertyValue gets the heading string once, at build time, so showing a later mode
            // change needs a new Build.
            var result = new SimplePropertyAdapter(s_IoCommunicationColumnModeIdentifier, typeof(string))
            {
                PropertyValue = GetDeviceMode(),
                ReadOnly = true,
                Enable = true
            };

            return result;
        }

        private string GetDeviceMode()
        {
            string result;

            // Example: IDevice gives Heading_IDevice. Any other mode, such as IoDevice when this
            // builder is used directly, gives Heading_ControllerDevice.
            if (m_InterfaceSubmoduleDto.CommunicationMode == AttributeValues.PnIoOperatingMode.IDevice)
            {
                result = PNFunctions.Heading_IDevice;
            }
            else
            {
                result = PNFunctions.Heading_ControllerDevice;
            }

            return result;
        }
    }
}
