using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// The root the certificate picker lists: its children are the certificates of the key type
    /// CertificateKey that the certificate manager of the configuration object holds. It is also the
    /// command object of "Add New Certificate".
    /// </summary>
    internal class CertificateParentBrowsable : IBrowsable
    {
        internal CertificateParentBrowsable(IConfigBase configObject)
        {
            ConfigObject = configObject;
        }

        internal IConfigBase ConfigObject { get; }

        /// <summary>The key type of the certificates listed.</summary>
        internal CertificateKeyType CertificateKey { get; set; }

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return null;
        }

        /// <summary>The certificates of the key type, for every relation asked.</summary>
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return SecurityHelper.GetSourceCertificates(ConfigObject, CertificateKey);
        }
    }
}
