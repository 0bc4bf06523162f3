/*
 * Picks the property adapter for an interface submodule's IO mode from its communication mode. An
 * interface in IoDevice mode gets the forced-redundancy-level adapter; every other mode, IDevice
 * included, falls back to the legacy read-only mode text. Both builders are injected and stored
 * under the shared IIoModePropertyAdapterBuilder interface, and the choice is made when Build
 * runs, not at construction.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders
{
    internal class IoModePropertyAdapterBuilder : IIoModePropertyAdapterBuilder
    {
        private readonly IInterfaceSubmoduleDto m_InterfaceSubmoduleDto;
        private readonly IIoModePropertyAdapterBuilder m_LegacyIoModePropertyAdapterBuilder;
        private readonly IIoModePropertyAdapterBuilder m_ForcedRedundancyPropertyAdapterBuilder;

        public IoModePropertyAdapterBuilder(
            IInterfaceSubmoduleDto interfaceSubmoduleDto,
            ILegacyIoModePropertyAdapterBuilder legacyIoModePropertyAdapterBuilder,
            IForcedRedundancyLevelIoModePropertyAdapterBuilder forcedRedundancyPropertyAdapterBuilder)
        {
            m_InterfaceSubmoduleDto = interfaceSubmoduleDto ?? throw new ArgumentNullException(nameof(interfaceSubmoduleDto));
            m_LegacyIoModePropertyAdapterBuilder = legacyIoModePropertyAdapterBuilder ?? throw new ArgumentNullException(nameof(legacyIoModePropertyAdapterBuilder));
            m_ForcedRedundancyPropertyAdapterBuilder = forcedRedundancyPropertyAdapterBuilder ?? throw new ArgumentNullException(nameof(forcedRedundancyPropertyAdapterBuilder));
        }

        public IPropertyAdapter Build()
        {
            // The mode is read on each Build, so a changed communication mode picks the other
            // builder on the next call.
            if (m_InterfaceSubmoduleDto.CommunicationMode == AttributeValues.PnIoOperatingMode.IoDevice)
            {
                return m_ForcedRedundancyPropertyAdapterBuilder.Build();
            }

            return m_LegacyIoModePropertyAdapterBuilder.Build();
        }
    }
}
