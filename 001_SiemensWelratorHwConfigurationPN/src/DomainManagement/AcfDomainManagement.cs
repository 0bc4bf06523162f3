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

        public AcfDomainManagement(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>The subnet whose domains are managed.</summary>
        public new IConfigObject ConfigObject => base.ConfigObject;

        /// <summary>The domains of the type linked to the subnet, by name, as they are now.</summary>
        public IDictionary<string, IConfigBase> GetDomainsOfType(PnDomainType domainType)
        {
            return ReadDomainsOfType(domainType);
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

        /// <summary>Raised when the domains of a type changed, so that lists and trees showing them are built anew.</summary>
        public event EventHandler<DomainsChangedEventArgs> DomainsChanged;

        /// <summary>Tells that the domains of the type changed (added, renamed or deleted); they are read anew on each request.</summary>
        public void ReloadDomainsOfType(PnDomainType domainType)
        {
            DomainsChanged?.Invoke(this, new DomainsChangedEventArgs(domainType));
        }

        /// <summary>Tells that the domains of every type may have changed.</summary>
        public void RefreshTree()
        {
            DomainsChanged?.Invoke(this, new DomainsChangedEventArgs(PnDomainType.None));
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
