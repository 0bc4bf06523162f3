namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    using System;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Model;

    /// <summary>The checks of a domain's name (sync, MRP or MRP interconnection domain) against the other domains of its subnet.</summary>
    internal static class DomainConsistencyChecker
    {
        /// <summary>The longest name a domain takes.</summary>
        internal const int MaxDomainNameLength = 64;

        /// <summary>The longest label (part between dots) of the name in its DNS form.</summary>
        internal const int MaxDnsLabelLength = 63;

        /// <summary>The longest name in its DNS form.</summary>
        internal const int MaxDnsNameLength = 240;

        internal enum DomainNameValidationStatus
        {
            NoError,
            NullOrEmpty,
            LengthExceeded,
            DnsCpuNameLengthExceeded,
            DnsTotalLengthExceeded,
            AlreadyUsed
        }

        /// <summary>
        /// Whether the name can be given to a domain of the type on the subnet: it is not empty, not too long (also as a
        /// DNS name, label by label and in total), and no other domain of that type on the subnet has it (names compared
        /// ignoring case; <paramref name="domain"/>, the domain being named, doesn't count).
        /// </summary>
        internal static DomainNameValidationStatus ValidateDomainName(IConfigBase subnet, IConfigBase domain, PnDomainType domainType, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return DomainNameValidationStatus.NullOrEmpty;
            }
            if (name.Length > MaxDomainNameLength)
            {
                return DomainNameValidationStatus.LengthExceeded;
            }
            if (name.Split('.').Any(label => label.Length > MaxDnsLabelLength))
            {
                return DomainNameValidationStatus.DnsCpuNameLengthExceeded;
            }
            if (name.Length > MaxDnsNameLength)
            {
                return DomainNameValidationStatus.DnsTotalLengthExceeded;
            }
            ICoreObject subnetObject = subnet?.CoreObject;
            if (subnetObject == null)
            {
                return DomainNameValidationStatus.NoError;
            }
            using (ICoreObjectCollection domains = subnetObject.GetLinkedObjects(SubnetData.Domains))
            {
                foreach (ICoreObject other in domains.Cast<ICoreObject>())
                {
                    if (other == null || other.IsDeleted || Equals(other, domain?.CoreObject))
                    {
                        continue;
                    }
                    IConfigObject otherDomain = (subnet.HwcnBasicsFacade ?? domain?.HwcnBasicsFacade)?.GetConfigObject(other);
                    if (otherDomain == null)
                    {
                        continue;
                    }
                    var code = new AttributeAccessCode();
                    int otherType = otherDomain.AttributeAccess.GetAnyAttribute("PnDomainType", code, (int)PnDomainType.None);
                    string otherName = otherDomain.AttributeAccess.GetAnyAttribute("Name", code.GetNew(), string.Empty);
                    if (otherType == (int)domainType && string.Equals(otherName, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return DomainNameValidationStatus.AlreadyUsed;
                    }
                }
            }
            return DomainNameValidationStatus.NoError;
        }
    }
}
