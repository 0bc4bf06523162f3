using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// A source that browses the objects of one relation below its root (a controller target or a program unit),
    /// filtered and sorted in the browser, and exposes them as TData.
    /// </summary>
    internal abstract class BrowsableDataSource<TData> : IDataSource<TData>
    {
        private readonly IBrowsable m_Root;

        protected BrowsableDataSource(ICoreObject root)
        {
            m_Root = root?.GetService<IBrowsable>();
        }

        /// <summary>
        /// A unit is browsed as itself where it is browsable, else through its core object.
        /// </summary>
        protected BrowsableDataSource(ISplSwUnit splUnit)
        {
            m_Root = splUnit as IBrowsable ?? ((IBusinessLogicObject)splUnit)?.CoreObject?.GetService<IBrowsable>();
        }

        /// <summary>
        /// The relations of the root that hold the objects.
        /// </summary>
        protected abstract string[] RelationNames { get; }

        public IDataCollection<TData> ExecuteFilter(AutoCompletionFilter constraint, SortOrder[] orders)
        {
            IBrowsingFilter filter = constraint?.ToBrowsingFilter();
            IBrowsingSorter sorter = (orders != null && orders.Length > 0) ? new BrowsingSorter(orders) : null;
            IBrowsableCollection collection = m_Root == null ? null : GetCollection(m_Root, filter, sorter);
            // Nothing to browse gives an empty result.
            return collection == null ? DataCollection.List(new TData[0]) : GetCollection(collection);
        }

        protected virtual IBrowsableCollection GetCollection(IBrowsable browsable, IBrowsingFilter filter, IBrowsingSorter sorter)
        {
            return browsable?.GetRelatedObjects(RelationNames, filter, sorter, null, BrowsableCollectionBehavior.None);
        }

        protected abstract IDataCollection<TData> GetCollection(IBrowsableCollection collection);
    }
}
