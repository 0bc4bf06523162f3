using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// The domains of a subnet (sync, media redundancy and MRP interconnection domains): the domain objects
    /// linked to the subnet, by type and name, with the default domain of each type.
    /// </summary>
    [Acf("AcfDomainManagement", 10, 5, 0, 0)]
    public class AcfDomainManagement : AcfBase, IAcfDomainManagement
    {
        private const string NameAttribute = "Name";
        private const string DomainTypeAttribute = "PnDomainType";
        private const string IsDefaultAttribute = "PnIsDefaultDomain";

        // The domains of each type read so far, by name.
        private readonly Dictionary<PnDomainType, IDictionary<string, IConfigBase>> m_DomainsByType =
            new Dictionary<PnDomainType, IDictionary<string, IConfigBase>>();

        public AcfDomainManagement(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The subnet whose domains are managed.</summary>
        public new IConfigObject ConfigObject => base.ConfigObject;

        public IDictionary<string, IConfigBase> GetDomainsOfType(PnDomainType domainType)
        {
            if (!m_DomainsByType.TryGetValue(domainType, out IDictionary<string, IConfigBase> domains))
            {
                domains = ReadDomainsOfType(domainType);
                m_DomainsByType[domainType] = domains;
            }
            return domains;
        }

        public IConfigBase GetDomain(string domainName, PnDomainType domainType)
        {
            if (domainName == null)
                return null;
            return GetDomainsOfType(domainType).TryGetValue(domainName, out IConfigBase domain) ? domain : null;
        }

        /// <summary>Creates a domain of the type below the subnet; the first domain of a type becomes its default.</summary>
        public void AddDomain(string domainName, PnDomainType domainType, bool isDefault)
        {
            if (string.IsNullOrEmpty(domainName))
                throw new ArgumentException("A domain needs a name.", nameof(domainName));
            if (IsDomainNameUsed(domainName, domainType))
                throw new ArgumentException("The subnet has a domain named " + domainName + " already.", nameof(domainName));

            IHwcnBasicsFacade facade = ConfigObject.HwcnBasicsFacade;
            IConfigObjectTypeInfo domainTypeInfo = facade.HwcnMetaService.GetConfigObjectTypeInfo(DomainData.FullName, new DlcVersion());
            bool becomesDefault = isDefault || GetDomainsOfType(domainType).Count == 0;
            var parameters = new NameObjectCollection
            {
                [NameAttribute] = domainName,
                [DomainTypeAttribute] = (byte)domainType,
                [IsDefaultAttribute] = becomesDefault
            };
            IConfigObject domain = facade.CreateObject(domainTypeInfo, ConfigObject, "Domains", parameters, facade.FeedbackService.DefaultContext);
            if (domain == null)
                throw new PNFunctionsException("AcfDomainManagement.AddDomain(): the domain " + domainName + " could not be created.");

            ReloadDomainsOfType(domainType);
            if (becomesDefault)
                AssignAsDefaultDomain(domain, domainType);
        }

        public bool IsDomainNameUsed(string domainName, PnDomainType domainType)
        {
            return GetDomain(domainName, domainType) != null;
        }

        /// <summary>Whether no domain of the type has the name.</summary>
        public bool IsDomainNameUnique(string domainName, PnDomainType domainType)
        {
            return !IsDomainNameUsed(domainName, domainType);
        }

        public IConfigBase GetDefaultDomain(PnDomainType domainType)
        {
            return GetDomainsOfType(domainType).Values.FirstOrDefault(IsDefault);
        }

        /// <summary>Makes the domain the default of its type; the former default is one no longer.</summary>
        public bool AssignAsDefaultDomain(IConfigBase domain, PnDomainType domainType)
        {
            if (domain == null || !GetDomainsOfType(domainType).Values.Contains(domain))
                return false;
            foreach (IConfigBase other in GetDomainsOfType(domainType).Values.Where(d => d != domain && IsDefault(d)))
                other.AttributeAccess.SetAnyAttribute(IsDefaultAttribute, false);
            return domain.AttributeAccess.SetAnyAttribute(IsDefaultAttribute, true).IsOkay;
        }

        public bool IsDefaultDomain(IConfigBase domain, PnDomainType domainType)
        {
            return domain != null && GetDomainsOfType(domainType).Values.Contains(domain) && IsDefault(domain);
        }

        /// <summary>Reads the domains of the type from the subnet again (after domains were added, renamed or deleted).</summary>
        public void ReloadDomainsOfType(PnDomainType domainType)
        {
            m_DomainsByType[domainType] = ReadDomainsOfType(domainType);
        }

        /// <summary>Reads again the domains of every type read so far, so that what the tree shows is current.</summary>
        public void RefreshTree()
        {
            foreach (PnDomainType domainType in m_DomainsByType.Keys.ToList())
                ReloadDomainsOfType(domainType);
        }

        private IDictionary<string, IConfigBase> ReadDomainsOfType(PnDomainType domainType)
        {
            var domains = new Dictionary<string, IConfigBase>();
            foreach (IConfigObject domain in ConfigObject.LinkAccess.GetObjectCollection((int)SubnetData.Domains))
            {
                if (domain.AttributeAccess.GetAnyAttribute<byte>(DomainTypeAttribute, new AttributeAccessCode(), 0) != (byte)domainType)
                    continue;
                string name = domain.AttributeAccess.GetAnyAttribute(NameAttribute, new AttributeAccessCode(), string.Empty);
                domains[name] = domain;
            }
            return domains;
        }

        private static bool IsDefault(IConfigBase domain)
        {
            return domain.AttributeAccess.GetAnyAttribute(IsDefaultAttribute, new AttributeAccessCode(), false);
        }
    }
}
