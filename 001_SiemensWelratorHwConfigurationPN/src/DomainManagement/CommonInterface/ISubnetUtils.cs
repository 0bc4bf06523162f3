namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Reads the domain-related properties of a subnet.</summary>
    public interface ISubnetUtils
    {
        bool IsEthernetSubnet(ICoreObject subnet);
    }
}
