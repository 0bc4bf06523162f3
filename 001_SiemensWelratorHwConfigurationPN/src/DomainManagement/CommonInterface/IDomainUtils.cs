namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;

    /// <summary>Reads and changes the properties of a domain.</summary>
    public interface IDomainUtils
    {
        bool IsSyncDomain(ICoreObject domain);

        string GetDomainRelationName();

        string GetDomainName(ICoreObject domain);
    }
}
