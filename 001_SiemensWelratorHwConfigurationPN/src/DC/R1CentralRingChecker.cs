/*
 * Decides whether an MRP setup is consistent for R1 redundancy. The deeper checks run only when
 * the DTO reports that different domains are supported, the controller interface supports R1 and
 * it belongs to the leading CPU. Otherwise the result is consistent. Inside that case, an MRP role
 * of 0, no R1 IO device assigned to the CPU, or PLC heads on different subnets also count as
 * consistent. Only the remaining case depends on the MRP domain names.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DC
{
    internal class R1CentralRingChecker : IR1CentralRingChecker
    {
        public R1CentralRingChecker(IR1MrpAttributeUtility attributeUtility, IR1MrpNavigation navigation)
        {
            m_AttributeUtility = attributeUtility ?? throw new ArgumentNullException(nameof(attributeUtility));
            m_Navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
        }

        public bool IsConsistent(IMrpDto mrpDto)
        {
            if (mrpDto == null)
            {
                // A null DTO throws before any attribute or navigation lookup is made.
                throw new ArgumentNullException(nameof(mrpDto));
            }

            var consistent = true;

            if (mrpDto.DifferentDomainsSupported &&
                m_AttributeUtility.IsR1Supported(mrpDto.ControllerInterface) &&
                m_Navigation.IsLeadingCPU(mrpDto.ControllerInterface)) 
            {
                // Each early return means that condition makes the domain-name rule irrelevant.
                if (m_AttributeUtility.GetMRPRole(mrpDto.ControllerInterface) == 0)
                {
                    return true;
                }
                if (!m_Navigation.IsR1IODeviceAssignedToCPU(mrpDto.ControllerInterface))
                {
                    return true;
                }
                if (!m_Navigation.ArePlcHeadsOnSameSubnet(mrpDto.ControllerInterface, mrpDto.RedundantInterface))
                {
                    return true;
                }
                // Example: the role is nonzero, an R1 IO device is assigned and both heads share a
                // subnet. The result is then exactly whether the MRP domain name differs on the
                // PLCs.
                consistent = m_Navigation.IsMRPDomainNameDifferentOnPLCs(mrpDto.ControllerInterface);
            }

            return consistent;
        }

        private IR1MrpAttributeUtility m_AttributeUtility;
        private IR1MrpNavigation m_Navigation;
    }
}
