/*
 * Builds a PnIoForcedRedundancyLevelPropertyAdapter for an interface submodule. The constructor
 * rejects a null object and any device item that is not an interface submodule, so Build can wrap
 * the stored object in an InterfaceSubmodule without checking again. Each Build call makes a new
 * adapter.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders
{
    internal class ForcedRedundancyLevelIoModePropertyAdapterBuilder : IForcedRedundancyLevelIoModePropertyAdapterBuilder
    {
        private readonly ICoreObject m_InterfaceSubmodule;

        public ForcedRedundancyLevelIoModePropertyAdapterBuilder(ICoreObject interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));

            if (!IsInterfaceSubmodule())
            {
                throw new ArgumentException("DeviceItem is not interfaceSubmodule", nameof(interfaceSubmodule));
            }
        }

        public IPropertyAdapter Build()
        {
            return new PnIoForcedRedundancyLevelPropertyAdapter(new InterfaceSubmodule(m_InterfaceSubmodule));
        }

        private bool IsInterfaceSubmodule()
        {
            return DeviceItemType.IsInterfaceSubmodule(m_InterfaceSubmodule);
        }
    }
}
