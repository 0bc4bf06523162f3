// Stand-in for the host framework: the PKI container cache, the store of the project's certificates (made by part 001's
// certificate manager, each kept with its key under an id of its own, the first 1), as an ACF that gives the objects of a
// configuration type the cache's generic method GenericMethodGetPkiItemList: the certificates of the kind asked for (any for
// NotSet), narrowed to the ids the filter adapter's value lists (";"-separated) and to the usage asked for, each an item with
// its Id, Name (the subject's common name), CertificateService (its usages), Issuer (the issuer's common name) and NotAfter,
// read from the certificate. The project has one store: an item asked for from the global store is one of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Org.BouncyCastle.Asn1.X509;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;
using Start.Entries;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;

namespace Start.Jobs
{
    [Acf(AcfName)]
    sealed class HwPkiContainerCache : AcfBase
    {
        internal const string AcfName = "PkiContainerCache";

        /// <summary>The project's certificates, in the order they were kept.</summary>
        static readonly List<Entry> s_Certificates = new List<Entry>();

        /// <summary>Keeps the certificate in the project's store as one of the kind and usages given; its id.</summary>
        internal static uint Add(IX509Certificate certificate, CertificateKeyType kind, params CertificateUsage[] usages)
        {
            lock (s_Certificates)
            {
                var entry = new Entry { Id = (uint)s_Certificates.Count + 1, Kind = kind, Usages = usages, Certificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.Certificate) };
                s_Certificates.Add(entry);
                return entry.Id;
            }
        }

        /// <summary>A new self-signed certificate of the subject (its common name), made by part 001's certificate manager (RSA 2048, SHA-256, a year).</summary>
        internal static IX509Certificate NewSelfSigned(string commonName)
        {
            var manager = (IX509CertificateHandler)Dlc.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Ncm.Utilities.Certificates.X509CertificateManager");
            RSAKeySize keySize = RSAKeySize.RSA2048;
            CipherMode cipherMode = CipherMode.NoEncryption;
            Func<SecureString> password = null;
            ICryptographicKey key = manager.GenerateRSACryptography(ref keySize, ref cipherMode, ref password);
            Asn1Type asn1Type = Asn1Type.Octet;
            System.Numerics.BigInteger serial = new System.Numerics.BigInteger(Guid.NewGuid().ToByteArray());
            IX509Name subject = new Name { CommonName = commonName };
            MessageDigest digest = MessageDigest.SHA256;
            DateTime validFrom = DateTime.UtcNow, validTo = validFrom.AddYears(1);
            IList<IX509Extension> extensions = null;
            return manager.GenerateSelfSigned(ref asn1Type, ref serial, ref subject, ref key, ref digest, ref validFrom, ref validTo, ref extensions);
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            ConfigObject.BaseActions.RegisterMethod(GenericMethodGetPkiItemList, GetPkiItemList);
        }

        public override void PrepareRemove()
        {
            ConfigObject?.BaseActions.UnregisterMethod(GenericMethodGetPkiItemList, GetPkiItemList);
        }

        static void GetPkiItemList(IMethodData methodData)
        {
            CertificateKeyType kind = methodData.GetParameter(PkiContainerCacheArguments.PkiItemPrivateKey, CertificateKeyType.NotSet);
            var idFilter = methodData.GetParameter<IPropertyAdapter>(PkiContainerCacheArguments.PkiItemIdFilterPropertyAdapter);
            var usage = methodData.GetParameter<CertificateUsage?>(PkiContainerCacheArguments.PkiItemUsage);
            string[] ids = idFilter == null ? null : (idFilter.PropertyValue?.ToString() ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var items = new BrowsableCollection();
            lock (s_Certificates)
            {
                foreach (Entry entry in s_Certificates.Where(e => (kind == CertificateKeyType.NotSet || e.Kind == kind)
                    && (ids == null || ids.Contains(e.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                    && (usage == null || e.Usages.Contains(usage.Value))))
                {
                    items.Add(entry.Item());
                }
            }
            methodData.ReturnValue = items;
        }

        sealed class Entry
        {
            internal uint Id;
            internal CertificateKeyType Kind;
            internal CertificateUsage[] Usages;
            internal Org.BouncyCastle.X509.X509Certificate Certificate;

            /// <summary>The certificate as the cache lists it.</summary>
            internal IBrowsable Item()
            {
                var properties = new ConfigPropertyContainer();
                properties.Add(new SimplePropertyAdapter("Id", typeof(uint)) { PropertyValue = Id });
                properties.Add(new SimplePropertyAdapter("Name", typeof(string)) { PropertyValue = CommonName(Certificate.SubjectDN) });
                properties.Add(new SimplePropertyAdapter("CertificateService", typeof(string)) { PropertyValue = string.Join(",", Usages) });
                properties.Add(new SimplePropertyAdapter("Issuer", typeof(string)) { PropertyValue = CommonName(Certificate.IssuerDN) });
                properties.Add(new SimplePropertyAdapter("NotAfter", typeof(DateTime)) { PropertyValue = Certificate.NotAfter });
                return new Item(properties);
            }

            static string CommonName(X509Name name) => name.GetValueList(X509Name.CN).FirstOrDefault() ?? name.ToString();
        }

        /// <summary>An item of the list: a browsable that serves its properties.</summary>
        sealed class Item : IBrowsable, IServiceProvider
        {
            readonly IPropertyContainer m_Properties;

            internal Item(IPropertyContainer properties)
            {
                m_Properties = properties;
            }

            public bool IsDeleted => false;

            public bool IsLink => false;

            public bool SupportsMultiRelationQuery => false;

            public IBrowsableTypeInfo GetBrowsableType() => null;

            public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior) => null;

            public object GetService(Type serviceType) => serviceType == typeof(IPropertyContainer) ? m_Properties : null;
        }

        sealed class Name : IX509Name
        {
            public string CommonName { get; set; }
        }
    }
}
