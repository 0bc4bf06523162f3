namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;

    /// <summary>Finds the subnet of a domain.</summary>
    public interface IDomainToSubnetNavigator
    {
        ICoreObject GetSubnet(ICoreObject domain);
    }
}
