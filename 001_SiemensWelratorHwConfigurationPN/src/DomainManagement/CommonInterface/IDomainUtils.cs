namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Reads and changes the properties of a domain.</summary>
    public interface IDomainUtils
    {
        bool IsSyncDomain(ICoreObject domain);

        string GetDomainRelationName();

        string GetDomainName(ICoreObject domain);
    }
}
