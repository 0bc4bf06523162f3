/*
 * Builds a map from certificate id to certificate usages for the grid rows, for the chosen
 * certificate category. Only rows whose OpcCertificateId parses as an unsigned integer get an
 * entry. Device certificates take their usages from each row's CertificateService tag. EMS server
 * and socket guard certificates get a fixed usage list for every row.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.PropertyAdapter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper
{
    /// <summary>
    /// This class return the dictionary with key-value as assigned certificateID with its usage
    /// </summary>
    class DeviceCertificateServiceUsageMap : ICertificateServiceUsageMap
    {
        /// <summary>
        /// Any category other than the three handled gives an empty map. Dictionary.Add throws
        /// ArgumentException if two rows carry the same id. A device row's CertificateService entry
        /// must implement IProperityTag; a row whose tag is not a usage sequence is left out.
        /// </summary>
        public Dictionary<uint, IEnumerable<CertificateUsage>> GetCertificateUsage(IList<IBrowsable> browsables, IConfigObject configObject, CertificateCategory certificateCategory)
        {
            Dictionary<uint, IEnumerable<CertificateUsage>> certificateusagekeypair = new Dictionary<uint, IEnumerable<CertificateUsage>>();
            if (certificateCategory == CertificateCategory.DeviceCertificate)
            {
                foreach (var browsable in browsables)
                {
                    if (TryGetCertificateIdFromBrowsable(browsable, out var certificateId))
                    {
                        if ((browsable.PropertyContainer()["CertificateService"] as IProperityTag).PropertyTag is IEnumerable<CertificateUsage> certificateUsage)
                        {
                            certificateusagekeypair.Add(certificateId, certificateUsage);
                        }
                    }
                }
            }
            else if(certificateCategory == CertificateCategory.EmsServerCertificate)
            {
                // The EMS server list puts EmsServerCertificate first, while the socket guard list
                // below holds the same two values with None first.
                List<CertificateUsage> certificateUsage = new List<CertificateUsage>() { CertificateUsage.EmsServerCertificate, CertificateUsage.None };
                GetCertificateUsage(browsables, certificateusagekeypair, certificateUsage);
            }
            else if(certificateCategory == CertificateCategory.SocketGarrdCertificate)
            {
                List<CertificateUsage> certificateUsage = new List<CertificateUsage> { CertificateUsage.None, CertificateUsage.EmsServerCertificate };
                GetCertificateUsage(browsables, certificateusagekeypair, certificateUsage);
            }
            return certificateusagekeypair;
        }

        /// <summary>
        /// Stores the same list instance under every parsed id, so changing one entry's list
        /// changes them all.
        /// </summary>
        private void GetCertificateUsage(IList<IBrowsable> browsables, IDictionary<uint, IEnumerable<CertificateUsage>> certificateusagekeypair, IList<CertificateUsage> certificateUsage)
        {
            foreach (var browsable in browsables)
            {
                if (TryGetCertificateIdFromBrowsable(browsable, out var certificateId))
                {
                    IEnumerable<CertificateUsage> certificateusage = certificateUsage;
                    certificateusagekeypair.Add(certificateId, certificateusage);
                }
            }
        }

        /// <summary>
        /// The return value, not the id, tells success apart: a value "12" yields 12 and true,
        /// while null, "abc" or "-1" yield 0 and false.
        /// </summary>
        private bool TryGetCertificateIdFromBrowsable(IBrowsable browsable, out uint certificateId)
        {
            certificateId = 0;
            var propertyAdapter = browsable.PropertyContainer()["OpcCertificateId"].PropertyValue;
            if(propertyAdapter != null && uint.TryParse(propertyAdapter.ToString(), out uint id))
            {
                certificateId = id;
                return true;
            }
            return false;
        }
    }
}
