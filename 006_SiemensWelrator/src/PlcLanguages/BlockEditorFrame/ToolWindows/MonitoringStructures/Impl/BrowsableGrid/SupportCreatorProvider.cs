using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
    /// <summary>
    /// Creates the supports of the monitoring structures grid: the given collection of root rows shown as a
    /// hierarchy (each row gives its children), the grid's columns, cells and layout.
    /// </summary>
    internal class SupportCreatorProvider : AbstractSupportCreatorProvider
    {
        private readonly IBrowsableCollection m_RootObjects;

        public SupportCreatorProvider(IBrowsableCollection rootObjects)
        {
            m_RootObjects = rootObjects ?? throw new ArgumentNullException(nameof(rootObjects));
        }

        protected override IInitializationSupport OnCreateInitializationSupport()
        {
            return new InitializationSupport();
        }

        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            return new BrowsingSupport(m_RootObjects);
        }

        protected override IColumnSupport OnCreateColumnSupport()
        {
            return new ColumnSupport();
        }

        protected override ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            return new CustomViewDataSupport();
        }

        /// <summary>
        /// The root rows as a hierarchy; sorting and filtering apply to the root collection.
        /// </summary>
        private sealed class BrowsingSupport : AbstractBrowsingSupport
        {
            private readonly IBrowsableCollection m_RootObjects;
            private readonly IBrowsableProvider m_BrowsableProvider = new BrowsableProvider();

            public BrowsingSupport(IBrowsableCollection rootObjects)
            {
                m_RootObjects = rootObjects;
            }

            protected override IBrowsableCollection OnRootObjects => m_RootObjects;

            protected override ViewDataStructure OnViewDataStructure => ViewDataStructure.Hierarchical;

            protected override IBrowsableProvider OnBrowsableProvider => m_BrowsableProvider;

            protected override void OnSetSorter(IBrowsingSorter sorter)
            {
                m_RootObjects.ApplySorter(sorter);
            }

            protected override void OnSetFilter(IBrowsingFilter filter)
            {
                m_RootObjects.ApplyFilter(filter);
            }
        }
    }
}
