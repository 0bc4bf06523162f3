using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// The empty row below the OPC UA clients of the certificate grid, from which a new client is added.
    /// </summary>
    internal class OpcUaClientAddNewBrowsable : IBrowsable
    {
        private readonly IBrowsableTypeInfo m_BrowsableTypeInfo = new GridRowBrowsableTypeInfo();

        IBrowsableTypeInfo IBrowsable.GetBrowsableType() => m_BrowsableTypeInfo;

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection();
        }

        bool IBrowsable.IsLink => false;

        bool IBrowsable.IsDeleted => false;

        bool IBrowsable.SupportsMultiRelationQuery => false;
    }
}
