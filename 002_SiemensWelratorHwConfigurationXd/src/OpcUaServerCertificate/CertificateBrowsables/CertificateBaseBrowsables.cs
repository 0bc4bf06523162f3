using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// The parent of the certificate rows of a grid: its children are the rows, and the grid reads
    /// them through the relation "GetChildBrowsables".
    /// </summary>
    internal class CertificateBaseBrowsables : IBrowsable
    {
        private readonly BrowsableCollection m_ChildBrowsables = new BrowsableCollection();

        /// <summary>The certificate rows under this parent, in grid order.</summary>
        internal BrowsableCollection ChildBrowsables => m_ChildBrowsables;

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public virtual IBrowsableTypeInfo GetBrowsableType()
        {
            return null;
        }

        /// <summary>The rows for the child relation; null for any other relation.</summary>
        public virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames != null && relationNames.Contains("GetChildBrowsables"))
            {
                return m_ChildBrowsables;
            }
            return null;
        }
    }
}
