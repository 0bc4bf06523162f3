using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    /// <summary>
    /// Unlike the other aspects here, this interface does not derive from IBLAspect, so it stands
    /// outside the aspect container.
    /// </summary>
    internal interface ISubnetUtilsBLAspect
    {
        /// <summary>
        /// Checks whether a subnet is ethernet subnet
        /// </summary>
        /// <param name="subnet">subnet to check</param>
        /// <returns>True if the given subnet is ethernet subnet, false otherwise</returns>
        bool IsEthernetSubnet(ICoreObject subnet);
    }
}
