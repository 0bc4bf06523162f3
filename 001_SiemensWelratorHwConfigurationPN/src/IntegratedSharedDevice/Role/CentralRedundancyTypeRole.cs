/*
 * Holds two flags fixed at construction, whether the CPU is an RH CPU and whether it is the
 * leading CPU, and returns them through methods rather than properties.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class CentralRedundancyTypeRole : ICentralRedundancyTypeRole
    {
        private readonly bool m_IsRHCpu;
        private readonly bool m_IsLeadingCpu;

        public CentralRedundancyTypeRole(bool isRHCpu, bool isLeadingCpu)
        {
            m_IsRHCpu = isRHCpu;
            m_IsLeadingCpu = isLeadingCpu;
        }

        public bool IsRHCpu()
        {
            return m_IsRHCpu;
        }

        public bool IsLeadingCpu()
        {
            return m_IsLeadingCpu;
        }
    }
}
