using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// Property view controller of the "Shared Device" page of a head module: a grid with one row
    /// per module (and, below it, its submodules), showing name, failsafe icon and the shared IO
    /// assignment (access) of each item. Also used for printing, then without property container.
    /// </summary>
    internal sealed class PnHeadSharedAccessPvc : PropertyViewControllerBase, IDisposable
    {
        private readonly AcfPnSharedDevice m_Owner;
        private readonly IServiceProvider m_ServiceProvider;
        private readonly IConfigPropertyContainer m_PropertyContainer;
        private SharedAccessViewData m_ViewData;
        private bool m_IsDisposed;

        /// <summary>
        /// Creates the controller.
        /// </summary>
        /// <param name="owner">The shared device ACF; it builds the item hierarchy and the access adapters.</param>
        /// <param name="configObject">The head module (or device item) the page belongs to.</param>
        /// <param name="dialogId">Id of the dialog.</param>
        /// <param name="treeAnchors">Tree anchors of the page (edit or print).</param>
        /// <param name="serviceProvider">Working context provider of the action; may be null.</param>
        /// <param name="propertyContainer">Property container holding the access adapters; null for printing.</param>
        public PnHeadSharedAccessPvc(AcfPnSharedDevice owner, IConfigBase configObject, string dialogId, IList<string> treeAnchors,
            IServiceProvider serviceProvider, IConfigPropertyContainer propertyContainer)
            : base(configObject, ControlPrefixCreator.GetUniqueString(), dialogId, treeAnchors)
        {
            m_Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            m_ServiceProvider = serviceProvider;
            m_PropertyContainer = propertyContainer;
        }

        /// <summary>The grid's view data; null before <see cref="CreateSharedAccessGrid"/>.</summary>
        public SharedAccessViewData ViewData => m_ViewData;

        /// <summary>The working context provider given at construction.</summary>
        public IServiceProvider ServiceProvider => m_ServiceProvider;

        /// <summary>Creates the grid's view data with its columns (once).</summary>
        public void CreateSharedAccessGrid()
        {
            if (m_ViewData != null && !m_ViewData.IsDisposed)
            {
                return;
            }
            m_ViewData = new SharedAccessViewData();
            m_ViewData.CreateColumns();
        }

        /// <summary>
        /// Rebuilds the rows from the modules of the device (<see cref="AcfPnSharedDevice.GetAccessList"/>).
        /// </summary>
        public void ReloadSharedAccessGrid()
        {
            CreateSharedAccessGrid();
            IList<SharedAccessGridItem> dataSource = m_ViewData.DataSource;
            foreach (SharedAccessGridItem item in dataSource)
            {
                item.Dispose();
            }
            dataSource.Clear();

            ICoreObject coreObject = ConfigObject?.CoreObject;
            SharedAccessObjectWrapper root = coreObject != null ? m_Owner.GetAccessList(coreObject) : null;
            if (root != null)
            {
                AddItems(root, null, dataSource, 1, null);
            }
            m_ViewData.UpdateView();
        }

        /// <summary>
        /// Adds one grid item per child wrapper, depth first. As in the ACF's adapter creation, a head
        /// module met on the way is handed to its descendants and to the siblings that follow it.
        /// </summary>
        private void AddItems(SharedAccessObjectWrapper wrapper, SharedAccessGridItem parent, IList<SharedAccessGridItem> target, int level, ICoreObject headModule)
        {
            foreach (SharedAccessObjectWrapper child in wrapper.Children)
            {
                ICoreObject sharedObject = child.SharedAccessObject;
                if (sharedObject == null)
                {
                    continue;
                }
                if (DeviceItemType.IsHeadmodule(sharedObject))
                {
                    headModule = sharedObject;
                }

                var item = new SharedAccessGridItem(sharedObject, m_Owner.CreateSharedAccessPropertyAdapter, level, headModule, m_PropertyContainer);
                item.Parent = parent;
                target.Add(item);

                AddItems(child, item, item.Children, level + 1, headModule);
                item.HasChild = item.Children.Count > 0;
            }
        }

        protected override void OnDialogDestroy()
        {
            Dispose();
            base.OnDialogDestroy();
        }

        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }
            m_IsDisposed = true;
            // Disposing the view data disposes its grid items as well.
            m_ViewData?.Dispose();
            m_ViewData = null;
        }
    }
}
