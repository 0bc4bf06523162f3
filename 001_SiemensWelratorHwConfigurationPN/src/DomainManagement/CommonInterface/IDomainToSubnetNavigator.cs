namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Finds the subnet of a domain.</summary>
    public interface IDomainToSubnetNavigator
    {
        ICoreObject GetSubnet(ICoreObject domain);
    }
}
