/*
 * Wraps a core object that must be an interface submodule and reads its PnIoOperatingMode
 * attribute on demand. Both public properties re-read the attribute on every access, so they
 * reflect the current configuration rather than a value captured at construction.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter
{
    internal class InterfaceSubmoduleDto : IInterfaceSubmoduleDto
    {
        private readonly ICoreObject m_InterfaceSubmodule;

        public InterfaceSubmoduleDto(ICoreObject interfaceSubmodule)
        {
            // Null objects and objects that are not interface submodules are rejected up front, so
            // every instance wraps an interface submodule.
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
            if (!IsInterfaceSubmodule())
            {
                throw new ArgumentException("DeviceItem is not interfaceSubmodule", nameof(interfaceSubmodule));
            }
        }

        public PnIoOperatingMode CommunicationMode => GetCommunicationMode();
        public bool HasProfinetRole => GetHasProfinetRole();

        private bool GetHasProfinetRole()
        {
            return GetCommunicationMode() != PnIoOperatingMode.None;
        }

        private PnIoOperatingMode GetCommunicationMode()
        {
            // A missing attribute access is treated as mode None, which makes HasProfinetRole
            // false.
            var attributeAccess = ((Basics.Basics.IConfigObject)m_InterfaceSubmodule.GetConfigObject()).AttributeAccess;
            if (attributeAccess == null)
            {
                return PnIoOperatingMode.None;
            }

            // The attribute is read as uint with default 0, then converted through int to the
            // enum.
            return (PnIoOperatingMode)(int)attributeAccess
                .GetAnyAttribute<uint>("PnIoOperatingMode", new Basics.Basics.AttributeAccessCode(), 0u);
        }

        private bool IsInterfaceSubmodule()
        {
            return DeviceItemType.IsInterfaceSubmodule(m_InterfaceSubmodule);
        }
    }
}
