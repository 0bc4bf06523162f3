namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// The domain management of a subnet: its sync and MRP domains by type and name, adding
    /// domains, and which domain of a type is the default one.
    /// </summary>
    public interface IAcfDomainManagement
    {
        /// <summary>The domains of a type by their names.</summary>
        IDictionary<string, IConfigBase> GetDomainsOfType(PnDomainType domainType);

        /// <summary>The domain of that name and type, or null.</summary>
        IConfigBase GetDomain(string domainName, PnDomainType domainType);

        void AddDomain(string domainName, PnDomainType domainType, bool isDefault);

        bool IsDomainNameUsed(string domainName, PnDomainType domainType);

        IConfigBase GetDefaultDomain(PnDomainType domainType);

        bool AssignAsDefaultDomain(IConfigBase domain, PnDomainType domainType);

        bool IsDefaultDomain(IConfigBase domain, PnDomainType domainType);
    }
}
