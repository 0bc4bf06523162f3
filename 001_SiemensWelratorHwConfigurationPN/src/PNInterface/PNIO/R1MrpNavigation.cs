using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    /// <summary>
    /// The navigations of an R1 (redundant) pair of PLCs and its MRP ring: the partner of a PLC's interface (at the
    /// same position in the partner PLC), head modules, station, subnet and MRP domain, as the attribute utility reads them.
    /// </summary>
    internal class R1MrpNavigation : IR1MrpNavigation
    {
        private readonly IR1MrpAttributeUtility m_AttributeUtility;

        public R1MrpNavigation(IR1MrpAttributeUtility attributeUtility)
        {
            m_AttributeUtility = attributeUtility;
        }

        public ICoreObject GetRedundantPairIfSubmoduleOfController(ICoreObject controllerInterface)
        {
            return HSystemBasics.GetRedundantPartnerSubmodule(controllerInterface);
        }

        public ICoreObject[] GetRedundantPairIfSubmodulesOfController(ICoreObject controllerInterface)
        {
            ICoreObject partner = GetRedundantPairIfSubmoduleOfController(controllerInterface);
            return partner == null ? new[] { controllerInterface } : new[] { controllerInterface, partner };
        }

        public ICoreObject GetSubnet(ICoreObject controllerInterface)
        {
            return controllerInterface == null ? null : NavigationUtilities.GetSubnet(controllerInterface);
        }

        /// <summary>The MRP domain among the domains the interface belongs to; null when it is in none.</summary>
        public ICoreObject GetMrpDomain(ICoreObject controllerInterface)
        {
            if (controllerInterface == null)
            {
                return null;
            }
            using (ICoreObjectCollection domains = controllerInterface.GetLinkedObjects(DeviceItemData.Domains))
            {
                return domains?.Cast<ICoreObject>().FirstOrDefault(d => d != null && m_AttributeUtility.GetPnDomainType(d) == (byte)PnDomainType.Mrp);
            }
        }

        /// <summary>Whether both PLCs of the pair are in an MRP domain and the two domains have different names.</summary>
        public bool IsMRPDomainNameDifferentOnPLCs(ICoreObject controllerInterfaceSubmodule)
        {
            ICoreObject partner = GetRedundantPairIfSubmoduleOfController(controllerInterfaceSubmodule);
            ICoreObject domain = GetMrpDomain(controllerInterfaceSubmodule);
            ICoreObject partnerDomain = GetMrpDomain(partner);
            return domain != null && partnerDomain != null && m_AttributeUtility.GetPnDomainName(domain) != m_AttributeUtility.GetPnDomainName(partnerDomain);
        }

        /// <summary>Whether an IO device of a redundant (R1) head module is assigned to the IO system of the controller interface.</summary>
        public bool IsR1IODeviceAssignedToCPU(ICoreObject controllerInterfaceSubmodule)
        {
            IConfigObject controller = controllerInterfaceSubmodule?.GetConfigObject();
            ICoreObject ioSystem = controllerInterfaceSubmodule?.GetIOSystemFromIOContollerInterfaceSubmodule();
            if (controller == null || ioSystem == null)
            {
                return false;
            }
            return NavigationUtilities.GetConnectedInterfaces(controller).Cast<IConfigObject>()
                .Where(i => i != null && Equals(NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(i.CoreObject), ioSystem))
                .Any(i => HSystemBasics.IsRedundant(GetHeadmodule(i.CoreObject)));
        }

        /// <summary>Whether the interface lies in the leading PLC of its pair; <paramref name="partnerInterface"/> is the other PLC's interface (null outside a pair).</summary>
        public bool IsLeadingRedundantInterface(ICoreObject interfaceSubmodule, out ICoreObject partnerInterface)
        {
            partnerInterface = GetRedundantPairIfSubmoduleOfController(interfaceSubmodule);
            return partnerInterface != null && IsLeadingCPU(interfaceSubmodule);
        }

        public ICoreObject GetMasterPlcHeadmodule(ICoreObject interfaceSubmodule)
        {
            ICoreObject head = GetHeadmodule(interfaceSubmodule);
            return HSystemBasics.GetRedundantPrimary(head) ?? head;
        }

        public ICoreObject GetMasterPlcInterface(ICoreObject interfaceSubmodule)
        {
            ICoreObject partner = GetRedundantPairIfSubmoduleOfController(interfaceSubmodule);
            return partner == null || IsLeadingCPU(interfaceSubmodule) ? interfaceSubmodule : partner;
        }

        public ICoreObject GetRedundantPartnerHeadmodule(ICoreObject headModule)
        {
            return HSystemBasics.GetRedundantPartner(headModule);
        }

        public ICoreObject GetHeadmodule(ICoreObject interfaceSubmodule)
        {
            return interfaceSubmodule == null ? null : NavigationUtilities.GetCpuOfModule(interfaceSubmodule) ?? NavigationUtilities.GetHeadmodule(interfaceSubmodule);
        }

        public ICoreObject GetStation(ICoreObject deviceItem)
        {
            return deviceItem == null ? null : NavigationUtilities.GetDevice(deviceItem);
        }

        public bool IsLeadingCPU(ICoreObject controllerInterfaceSubmodule)
        {
            ICoreObject head = GetHeadmodule(controllerInterfaceSubmodule);
            return head != null && HSystemBasics.IsRedundantPrimary(head);
        }

        public bool ArePlcHeadsOnSameSubnet(ICoreObject controllerInterface, ICoreObject redundantInterface)
        {
            ICoreObject subnet = GetSubnet(controllerInterface);
            return subnet != null && Equals(subnet, GetSubnet(redundantInterface));
        }

        /// <summary>The interface of the redundant partner of the device's head module, at the same position.</summary>
        public ICoreObject GetRedundantPairIfSubmoduleOfDeviceInterace(ICoreObject deviceInterface)
        {
            IConfigObject configObject = deviceInterface?.GetConfigObject();
            ICoreObject partnerHead = GetRedundantPartnerHeadmodule(GetHeadmodule(deviceInterface));
            IConfigObject partner = partnerHead?.GetConfigObject();
            if (configObject == null || partner == null)
            {
                return null;
            }
            IConfigObject container = NavigationUtilities.GetContainer(configObject);
            IConfigObject partnerContainer = container == null || Equals(container.CoreObject, GetHeadmodule(deviceInterface))
                ? partner
                : NavigationUtilities.GetElementByPositionNumber(partner, AttributeUtilities.GetPositionNumber(container));
            return partnerContainer == null ? null : NavigationUtilities.GetElementByPositionNumber(partnerContainer, AttributeUtilities.GetPositionNumber(configObject))?.CoreObject;
        }
    }
}
