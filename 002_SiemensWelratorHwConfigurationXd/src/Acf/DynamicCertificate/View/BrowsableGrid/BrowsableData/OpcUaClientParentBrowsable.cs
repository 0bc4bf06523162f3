using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface
{
    /// <summary>
    /// The parent of the OPC UA client rows of the dynamic certificate grid: its children are the clients the clients
    /// manager holds (none without a manager), read anew on each access.
    /// </summary>
    internal class OpcUaClientParentBrowsable : IBrowsable
    {
        private readonly IWorkingContext m_WorkingContext;
        private readonly IOpcUaClientsManager m_OpcUaClientsManager;
        private readonly IBrowsableTypeInfo m_BrowsableTypeInfo = new GridRowBrowsableTypeInfo();

        internal OpcUaClientParentBrowsable(IWorkingContext workingContext, IOpcUaClientsManager opcUaClientsManager)
        {
            m_WorkingContext = workingContext;
            m_OpcUaClientsManager = opcUaClientsManager;
        }

        /// <summary>The rows of the OPC UA clients.</summary>
        internal IBrowsableCollection ChildBrowsableCollection => m_OpcUaClientsManager?.OpcUaClientBrowsableCollection ?? new BrowsableCollection();

        IBrowsableTypeInfo IBrowsable.GetBrowsableType() => m_BrowsableTypeInfo;

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return ChildBrowsableCollection;
        }

        bool IBrowsable.IsLink => false;

        bool IBrowsable.IsDeleted => false;

        bool IBrowsable.SupportsMultiRelationQuery => false;
    }
}
