/*
 * Decides once, in the constructor, whether DCP read-only is enabled for an interface submodule.
 * Its DCPEnableReadOnly attribute must be true, and at least one IO connector must lead to a
 * controller whose container supports PNSecurityClass1. A null submodule gives false, and the
 * result never changes afterwards.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.DcpReadOnly
{
    internal class DcpReadOnlyDto : IDcpReadOnlyDto
    {
        private readonly bool m_DcpEnableReadOnly;

        public bool DcpEnableReadOnly => m_DcpEnableReadOnly;

        public DcpReadOnlyDto(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                m_DcpEnableReadOnly = false;
            }
            else
            {
                // The && short-circuits, so the connectors are walked only when the attribute is
                // true.
                m_DcpEnableReadOnly = (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("DCPEnableReadOnly", new AttributeAccessCode(), false) && IsControllerCompatible(interfaceSubmodule.ConfigObject.CoreObject));
            }
        }

        private bool IsControllerCompatible(ICoreObject deviceInterfaceHeadmodule)
        {
            // Returns true at the first connector that qualifies.
            foreach (ICoreObject ioConnector in deviceInterfaceHeadmodule.GetIOConnectors())
            {
                ICoreObject plcInterfaceOfConnector = GetPlcInterfaceOfConnector(ioConnector);
                if (plcInterfaceOfConnector != null && IsPnSecurityClassSupportedOnController(plcInterfaceOfConnector))
                {
                    return true;
                }
            }

            return false;
        }

        private ICoreObject GetPlcInterfaceOfConnector(ICoreObject ioConnector)
        {
            // Follows the connector to its master system, then to that system's master, then to
            // the master's parent. A missing link at any step returns null, and the caller skips
            // that connector.
            return ioConnector.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem)?.GetLinkedObject(MastersystemData.Master)?.GetParent();
        }

        private bool IsPnSecurityClassSupportedOnController(ICoreObject plcInterface)
        {
            return ((IConfigObject)((IConfigObject)plcInterface.GetConfigObject()).LinkAccess.GetLinkedObject((int)DeviceItemData.Container)).AttributeAccess.GetAnyAttribute<bool>("PNSecurityClass1Supported", new AttributeAccessCode(), false);
        }
    }
}
