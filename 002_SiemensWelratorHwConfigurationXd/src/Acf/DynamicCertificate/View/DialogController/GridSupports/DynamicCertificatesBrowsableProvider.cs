/*
 * Tells the grid how its rows nest and how to walk back up. Any configuration object expands to
 * the shared row collection. An OpcUaClientParentBrowsable expands to its own child rows followed
 * by a new add-new command row. Every other row has no children. GetParent maps row kinds back to
 * the two fixed parents given at construction, so those parents and the collection must describe
 * the same tree.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports
{
    internal class DynamicCertificatesBrowsableProvider : IBrowsableProvider
    {
        private readonly IBrowsableCollection m_BrowsableCollection;
        private readonly IBrowsable m_ParentBrowsable;
        private readonly IBrowsable m_OpcUaClientsTopLevelBrowsable;

        public DynamicCertificatesBrowsableProvider(IBrowsable parentBrowsable, IBrowsable opcUaClientsTopLevelBrowsable, BrowsableCollection browsableCollection)
        {
            m_BrowsableCollection = browsableCollection;
            m_ParentBrowsable = parentBrowsable;
            this.m_OpcUaClientsTopLevelBrowsable = opcUaClientsTopLevelBrowsable;
        }

        /// <summary>
        /// Stored only; GetChildren neither sorts nor filters.
        /// </summary>
        public IBrowsingSorter Sorter { get; set; }

        public IBrowsingFilter Filter { get; set; }

        /// <summary>
        /// Property names are passed through unchanged, with no mapping per row.
        /// </summary>
        public string GetRealPropertyName(IBrowsable browsable, string propertyName)
        {
            return propertyName;
        }

        /// <summary>
        /// Builds the full child collection just to count it. For a client parent that means a new
        /// add-new row on each call, so such a parent always reports children.
        /// </summary>
        public bool HasChildren(IBrowsable parent)
        {
            IBrowsableCollection children = GetChildren(parent);
            if (children != null && children.Count > 0)
                return true;
            return false;
        }

        public IBrowsableCollection GetChildren(IBrowsable parent)
        {
            // A client parent gets a fresh Dynamic collection each time: its existing child rows
            // first, then the add-new row.
            if (parent is OpcUaClientParentBrowsable browsable)
            {
                // GetParent maps this type to the client top-level browsable, not to the parent
                // being expanded, so the two should be the same object.
                var newBrowsable = new OpcUaClientAddNewBrowsable();
                return new BrowsableCollection(BrowsableCollectionBehavior.Dynamic)
                    {
                        {browsable.ChildBrowsableCollection, true},
                        {
                            StandardEmptyRowBrowsableFactory.CreateExecuteCommandBrowsable(newBrowsable, "DynamicConfigurationServiceType", "<Add new>", "AddNewOpcUAClient", new NameObjectCollection()
                                {{"ParentBrowsable", parent}})
                        }
                    };
            }

            // Every configuration object gets the same shared collection, not only the root passed
            // in.
            if (parent is IConfigObject)
            {
                return m_BrowsableCollection;
            }

            // Null means no children, and HasChildren then returns false.
            return null;
        }

        public IBrowsable GetParent(IBrowsable child)
        {
            // Grid rows and client parents hang under the root parent. The add-new row hangs under
            // the client top-level browsable. Anything else is treated as a root.
            if (child is GridRowBrowsable || child is OpcUaClientParentBrowsable)
            {
                return m_ParentBrowsable;
            }

            if (child is OpcUaClientAddNewBrowsable)
            {
                return m_OpcUaClientsTopLevelBrowsable;
            }

            return null;
        }
    }
}
