/*
 * Fills the hooks of the shared-access converter for one interface submodule, using the
 * submodule's capable IO device connectors. The PLCs offered as values are the connectors that
 * have a master system and are not ES-object-only. A result's display name is the target name of
 * the connector whose core object id matches the result's assigned connector id.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters
{
    internal class InterfaceSubmoduleBasedTypeConverter : SharedAccessResultTypeConverter
    {
        private readonly IInterfaceSubmoduleSID m_InterfaceSubmoduleSid;
        public InterfaceSubmoduleBasedTypeConverter(ICoreObject interfaceSubmodule)
        {
            // The factory wraps the core object; a null result means the object is not an
            // interface submodule, which is rejected with ArgumentException.
            m_InterfaceSubmoduleSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (null == m_InterfaceSubmoduleSid)
            {
                throw new ArgumentException("CoreObject must be an interface submodule!", nameof(interfaceSubmodule));
            }
        }

        /// <summary>
        /// Takes an already wrapped submodule as it is, without going through the factory.
        /// </summary>
        public InterfaceSubmoduleBasedTypeConverter(IInterfaceSubmoduleSID interfaceSubmoduleSid)
        {
            m_InterfaceSubmoduleSid = interfaceSubmoduleSid;
        }

        protected override void AddAvailablePlcs(List<BusinessLogic.Constants.AttributeValues.SharedAccessResult> list)
        {
            foreach (var ioDeviceConnector in m_InterfaceSubmoduleSid.CapableIoDeviceConnectors)
            {
                // Connectors without a master system, or marked ES-object-only, are left out of
                // the drop-down list.
                if (ioDeviceConnector.Mastersystem != null && !ioDeviceConnector.IsEsObjectOnly)
                {
                    list.Add(new BusinessLogic.Constants.AttributeValues.SharedAccessResult(ioDeviceConnector.CoreObject.Id));
                }
            }
        }

        /// <summary>
        /// Linear search by id over the same connector set that AddAvailablePlcs uses.
        /// </summary>
        protected override string GetCpuName(BusinessLogic.Constants.AttributeValues.SharedAccessResult sharedAccess)
        {
            foreach (var ioDeviceConnector in m_InterfaceSubmoduleSid.CapableIoDeviceConnectors)
            {
                if (ioDeviceConnector.CoreObject.Id.Equals(sharedAccess.AssignedIODeviceConnectorId))
                {
                    return ioDeviceConnector.TargetName;
                }
            }
            // No matching connector yields null, which makes the base ConvertTo return null
            // instead of a text.
            return null;
        }
    }
}
