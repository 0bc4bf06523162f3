namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

    /// <summary>Reads the domain-related properties of a subnet.</summary>
    public interface ISubnetUtils
    {
        bool IsEthernetSubnet(ICoreObject subnet);
    }
}
