/*
 * Looks up the PN domains of one subnet, in one of two ways. The by-name and named-value queries
 * go through the subnet's domain-management ACF, which is found on first use and cached.
 * GetDomainsFromSubnet walks the subnet's Domains links directly and filters them by their
 * PnDomainType attribute, so it needs no ACF.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using Siemens.Welrator.HwConfiguration.Model;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class SubnetToDomainNavigatorBLAspect : ISubnetToDomainNavigatorBLAspect
    {
        private ICoreObject m_subnet;
        private IAcfDomainManagement m_AcfDomainManagement;

        private IAcfDomainManagement AcfDomainManagement
        {
            // The ?? operator caches only a result that is not null. If the subnet has no ACF with
            // that interface, the lookup runs again on every access.
            get { return m_AcfDomainManagement ?? (m_AcfDomainManagement = m_subnet.LoadHwcnBasicsFacadeDlc().GetConfigObject(m_subnet).AcfManager.GetSingleAcfByInterface(typeof(IAcfDomainManagement)) as IAcfDomainManagement); }
        }

        public SubnetToDomainNavigatorBLAspect(ICoreObject subnet)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            m_subnet = subnet;
        }

        public IConfigBase GetDomainFromSubnet(string domainName, AttributeValues.PnDomainType pnDomainType)
        {
            // Null when the subnet has no domain-management ACF; otherwise whatever the ACF
            // returns for that name and type.
            return AcfDomainManagement == null ? null : AcfDomainManagement.GetDomain(domainName, pnDomainType);
        }

        public IList<NamedValue> GetDomainsFromSubnetAsNamedValueList(AttributeValues.PnDomainType pnDomainType)
        {
            // Each dictionary entry becomes a NamedValue of key and domain, in the dictionary's
            // enumeration order. With no ACF, or no dictionary, the list is empty, never null.
            IDictionary<string, IConfigBase> domainInterfaceList = AcfDomainManagement == null ? null : AcfDomainManagement.GetDomainsOfType(pnDomainType);
            IList<NamedValue> namedValueList = new List<NamedValue>();
            if (domainInterfaceList != null)
            {
                foreach (KeyValuePair<string, IConfigBase> entry in domainInterfaceList)
                {
                    namedValueList.Add(new NamedValue(entry.Key, entry.Value));
                }
            }
            return namedValueList;
        }

        public IList<ICoreObject> GetDomainsFromSubnet(AttributeValues.PnDomainType pnDomainType)
        {
            // The lazy sequence is copied into a new list on every call. Despite the variable
            // name, it holds domains of whichever type was requested.
            IList<ICoreObject> mrpDomains = new List<ICoreObject>();
            foreach (var domain in GetDomainsOfSubnet(m_subnet, pnDomainType))
            {
                mrpDomains.Add(domain);
            }
            return mrpDomains;
        }

        private IEnumerable<ICoreObject> GetDomainsOfSubnet(ICoreObject subnet, AttributeValues.PnDomainType requiredDomainType)
        {
            ICoreObjectCollection domains = subnet.GetLinkedObjects(SubnetData.Domains);
            foreach (ICoreObject domainCandidate in domains)
            {
                // A candidate counts only when the read returns Ok and the byte equals the
                // requested type's int value. A domain whose read fails is skipped even when the
                // requested type's value is 0, because the Ok check comes first.
                byte domainType;
                // Check for PnDomainType with ==
                if ((CoreAttributeAccess.GetAttribute<byte>(domainCandidate, "PnDomainType", null, out domainType, 0, true) == CoreAttributeAccess.AccessCode.Ok) && (domainType == (int)requiredDomainType))
                {
                    // Matches are produced one by one in link order, and nothing is read until the
                    // caller enumerates.
                    yield return domainCandidate;
                }
            }
        }
    }
}
