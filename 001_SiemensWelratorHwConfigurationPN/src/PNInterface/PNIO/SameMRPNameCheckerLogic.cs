/*
 * Decides whether a PLC's controller interface and its redundant interface sit on two different
 * subnets while belonging to MRP domains with the same name. The checks run in order and return
 * false as soon as one fails. The DTO supplies the flags and both interfaces. Navigation resolves
 * each interface's subnet and MRP domain, and the attribute utility supplies the domain names.
 * Both dependencies must be non-null at construction.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    internal class SameMRPNameCheckerLogic
    {
        /// <summary>
        /// Both dependencies are assigned only in the constructor and are not replaced later.
        /// </summary>
        private IR1MrpAttributeUtility m_attributeUtility;
        private IR1MrpNavigation m_navigation;

        public SameMRPNameCheckerLogic(IR1MrpAttributeUtility attributeUtility, IR1MrpNavigation navigation)
        {
            m_attributeUtility = attributeUtility ?? throw new System.ArgumentNullException(nameof(attributeUtility));
            m_navigation = navigation ?? throw new System.ArgumentNullException(nameof(navigation));
        }
        internal bool AreSameMRPDomainNameOnDifferentSubnets(IMrpDto mrpDto)
        {
            // Check #1: The PLC supports different MRP domains on its redundant interfaces.
            if (!mrpDto.DifferentDomainsSupported)
            {
                return false;
            }

            // Check #2: The PLC takes part in MRP.
            if (mrpDto.PlcMrpRole == AttributeValues.PnMrpRole.NotInRing)
            {
                return false;
            }

            // Check #2.5: Redundant interface exists
            if (mrpDto.RedundantInterface == null)
            {
                return false;
            }

            // Check #3: It has two subnets.
            ICoreObject controllerSubnet = m_navigation.GetSubnet(mrpDto.ControllerInterface);
            if (controllerSubnet is null)
            {
                return false;
            }

            // A missing subnet on either interface ends the check with false before any domain
            // lookup.
            ICoreObject redundantSubnet = m_navigation.GetSubnet(mrpDto.RedundantInterface);
            if (redundantSubnet is null)
            {
                return false;
            }

            // Subnets are compared by Guid. If both interfaces resolve to the same subnet, they
            // count as one subnet and the result is false.
            if (controllerSubnet.Guid == redundantSubnet.Guid)
            {
                return false;
            }

            // Check #4: The domain name is the same on both subnets.
            ICoreObject ControllerMrpDomain = m_navigation.GetMrpDomain(mrpDto.ControllerInterface);
            if (ControllerMrpDomain is null)
            {
                return false;
            }

            ICoreObject RedundantMrpDomain = m_navigation.GetMrpDomain(mrpDto.RedundantInterface);
            if (RedundantMrpDomain is null)
            {
                return false;
            }

            // The names are compared with string inequality, which is ordinal and case-sensitive.
            // For example, "mrpdomain-1" and "MRPDOMAIN-1" count as different, so the result is
            // false.
            if (m_attributeUtility.GetPnDomainName(ControllerMrpDomain) != m_attributeUtility.GetPnDomainName(RedundantMrpDomain))
            {
                return false;
            }
            return true;
        }
    }
}
