using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.AttributeRangeAndDepComp.AttribRuleDE;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Catalog;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Devices;
using Siemens.Welrator.HwConfiguration.Devices.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.TopologyAccessMethods;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.ASOM_SDB
{
    /// <summary>
    /// Logic for port blocks that are partner ports.
    /// <para>For CrossLink PN/PN the device model can change at runtime.</para>
    /// The partner port blocks have to react to this changing length and need to restrict its available address ranges.
    /// <para>Example: The internal partner port of a CrossLink device will get the address range flex-target if the device is an iDevice
    /// even though the port connected to the IOC has a device model that does not use flex addressing.
    /// To prevent this the block needs to change its address ranges or the flexibility  to match the other port.</para>
    /// <para>For more information about flex-target addressing read chapters 5.4.1.1 and "6.1.3.2 Consequences if the address assignment of hardware components is not balanced"
    /// of its documentation.</para>
    /// </summary>
    class PartnerPortBlocksAddressTailorLogic : TailorLogicBase
    {
        /// <summary>
        /// Holds the interface of the port given to the constructor, not the port itself, so the
        /// controller lookup below starts from the interface.
        /// </summary>
        private IConfigObject m_InterfaceSubmodule;
        private IConfigObject m_PartnerInterfaceSubmodule;

        /// <summary>
        /// Use the port and partner interface submodule to check for flexibility info
        /// </summary>
        public PartnerPortBlocksAddressTailorLogic(IConfigBase port, IConfigBase partnerInterface)
        {
            // The port is resolved to its interface once here; later changes to the port's
            // interface are not picked up by this instance.
            m_InterfaceSubmodule = port.GetInterfaceOfPort();
            m_PartnerInterfaceSubmodule = (IConfigObject)partnerInterface;
        }

        /// <summary>
        /// Check if the partner interface has to be tailored in its address ranges
        /// </summary>
        /// <returns>False if the partner interface is no propper master or has no flexibility</returns>
        public bool HasToTailorPartnerPortBlock()
        {
            bool isPartnerPortToTailor = false;

            // Tailoring is needed only for a partner interface that acts as a master but is not an
            // iDevice, and only while address tailoring is enabled; a missing partner interface
            // always yields false.
            if (m_PartnerInterfaceSubmodule != null
                && m_PartnerInterfaceSubmodule.IsMaster()
                && AddressTailoringEnabled
                && !m_PartnerInterfaceSubmodule.IsIDevice())
            {
                isPartnerPortToTailor = true;
            }

            return isPartnerPortToTailor;
        }

        /// <summary>
        /// Get the configobject of the controller for the port that is connected
        /// </summary>
        protected override IConfigObject IoControllerInterface
        {
            get
            {
                // The controller is derived from the interface of the constructor's port, so the
                // partner interface plays no part in which controller is used.
                return m_InterfaceSubmodule.GetControllerOfDevice();
            }
        }
    }
}
