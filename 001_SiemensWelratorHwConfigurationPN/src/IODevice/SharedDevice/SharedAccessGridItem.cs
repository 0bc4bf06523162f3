using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BenderBusiness;
using static Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions;
using Siemens.Welrator.HwConfiguration.Itf.ObjectModel;
using Siemens.Welrator.HwConfiguration.Itf.ValueObjects;
using Siemens.Welrator.HwConfiguration.NetworkApiCommon.Bo;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// This class represents an entry of the shared devices grid. It holds all information required in the grid row.
    /// It encapsulates the link between the shared modules in the left part of the grid and the corresponding shared submodules in the right part.
    /// The left part can contain either exclusively shared modules or a connection hierarchy.
    /// </summary>
    /// <remarks>
    /// The term SharedModule may be a little misleading as it can - resp. should - stand for the always existing connection module of a shared device.
    /// Likewise the term SharedSubmodule will hold the sharable (public) module which may not exist since a connection module may either expose the public module
    /// or not (e.g. relevant for shared modules, non- for shared connections). Only with a public module the IO assignment column becomes meaningful.
    /// </remarks>
    class SharedAccessGridItem : IDisposable
    {
        #region members
        private ICoreObject m_ConfigObject;
        private IPropertyAdapter m_SharedIoAssignmentPropertyAdapter;
        private IPropertyAdapter m_SharedNamePropertyAdapter;
        private SimpleImagePropertyAdapter m_FailsafePropertyAdapter;
        /// <summary>
        /// The initializer is always overwritten by the constructor argument.
        /// </summary>
        private int m_HierarchyLevel = 1;
        #endregion members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SharedAccessGridItem"/> class.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="CreateCustomPropertyAdapterCallback">The create custom property adapter callback.</param>
        /// <param name="hierarchyLevel">The hierarchy level.</param>
        /// <param name="headModule">The head module.</param>
        public SharedAccessGridItem(ICoreObject module, CreateSharedIoAssignmentPropertyAdapterCallback CreateCustomPropertyAdapterCallback, int hierarchyLevel, ICoreObject headModule = null, IConfigPropertyContainer propertyContainer = null)
        {
            // A new row starts collapsed, with no children and an empty, non-null list. Dispose
            // can therefore iterate Children without a null check.
            HasChild = false;
            IsCollapsed = true;
            Children = new List<SharedAccessGridItem>();

            m_ConfigObject = module;
            m_HierarchyLevel = hierarchyLevel;

            // The adapter is always created so every row has something to bind to. Rows that are
            // not failsafe capable leave its value unset and show no icon.
            m_FailsafePropertyAdapter = new SimpleImagePropertyAdapter("Failsafe", true);
            if (AttributeUtilities.IsFailsafeCapable(module))
                m_FailsafePropertyAdapter.PropertyValue = ICO_PE_StatusFailsafe.ToBitmap();

            // A ConfigPropertyContainer takes precedence, and the callback is then never called.
            // The adapter is looked up under the module Id followed by a fixed suffix. If neither
            // source applies, or the callback returns something that is not a PropertyAdapterBase,
            // the adapter stays null and the IO assignment column has nothing to bind to.
            if (propertyContainer is ConfigPropertyContainer configPropertyContainer)
            {
                m_SharedIoAssignmentPropertyAdapter = configPropertyContainer[module.Id + "SharedIoAssignmentAdapter"];
                // The adapter's PropertyOwner is pointed at this row. A missing adapter is skipped
                // by the null-conditional, but a non-null one must implement IServiceProvider or
                // the explicit cast throws.
                if (((IServiceProvider)m_SharedIoAssignmentPropertyAdapter)?.GetService(typeof(IDescriptionProvider)) is PropertyAdapterBase adapter)
                    adapter.PropertyOwner = this;
            }
            else if (CreateCustomPropertyAdapterCallback != null)
                m_SharedIoAssignmentPropertyAdapter = CreateCustomPropertyAdapterCallback(module, this, headModule, null) as PropertyAdapterBase;

            // The name adapter always comes from the module's own property container, keyed by the
            // full core name attribute.
            m_SharedNamePropertyAdapter = CreateSharedNamePropertyAdapter(module);
        }

        /// <summary>
        /// Creates IPropertyAdapter instance for Module name
        /// </summary>
        /// <returns></returns>
        private IPropertyAdapter CreateSharedNamePropertyAdapter(ICoreObject coreObject)
        {
            // The module must be an IServiceProvider that supplies an IPropertyContainer.
            // Otherwise the indexer on the next line runs on null and throws.
            var propertyContainer = (coreObject as IServiceProvider).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
            return propertyContainer["Siemens.Automation.ObjectFrame.ICoreAttributes.Name"];
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Returns the hierarchy level of this instance.
        /// </summary>
        public int HierarchyLevel => m_HierarchyLevel;

        /// <summary>
        /// Returns whether the current instance has child instances.
        /// </summary>
        /// <remarks>
        /// This can occur on lower hierarchy levels since a shared connection interchanges the roles.
        /// While at the first level a shared module has possible child connections this is opposite at the second and possibly further levels
        /// where an existing shared connection holds child shared modules.
        /// </remarks>
        public bool HasChild { get; set; }

        /// <summary>
        /// SharedDeviceGridItems can be deeper hierarchical, e.g. shared connections. 
        /// Optionally children are present, which are collapsed or not.
        /// </summary>
        /// <value>The parent.</value>
        public SharedAccessGridItem Parent { get; set; }

        /// <summary>
        /// SharedDeviceGridItems can be deeper hierarchical, e.g. shared connections.
        /// Optionally children are present, which are collapsed or not.
        /// </summary>
        /// <value>The children.</value>
        public IList<SharedAccessGridItem> Children { get; set; }

        /// <summary>
        /// SharedDeviceGridItems can be deeper hierarchical, e.g. shared connections.
        /// Optionally children are present, which are collapsed or not.
        /// </summary>
        /// <value><c>true</c> if this instance is collapsed; otherwise, <c>false</c>.</value>
        public bool IsCollapsed { get; set; }

        /// <summary>
        /// Returns the IPropertyAdapter of ICoreObject requested.
        /// </summary>
        /// <remarks>
        /// This is used to bind against the failsafe logo the column need.
        /// </remarks>
        internal IPropertyAdapter FailsafeIconPropertyAdapter => m_FailsafePropertyAdapter;

        /// <summary>
        /// Returns the IPropertyAdapter of the "Shared Access" object.
        /// </summary>
        /// <remarks>
        /// This is used to bind against the IO Assignment column.
        /// </remarks>
        public IPropertyAdapter SharedIoAssignmentPropertyAdapter => m_SharedIoAssignmentPropertyAdapter;

		/// <summary>
		/// Returns the IPropertyAdapter of the "Module name" object.
		/// </summary>
		/// <remarks>
		/// This is used to bind against the Module name column.
		/// </remarks>
		public IPropertyAdapter SharedNamePropertyAdapter => m_SharedNamePropertyAdapter;


        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }


        private bool m_IsDisposed;


        public ICoreObject ConfigObject
        {
            get { return m_ConfigObject; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Call this function when the item is no longer needed. Do not forget to clear all bindings before that!
        /// </summary>  
        /// <param name="disposing"> Whether dispose() is called implicit or explicit</param>
        public void Dispose(bool disposing)
        {
            // A repeated call returns at once, so Dispose can be called more than once.
            if (m_IsDisposed) return;

            // Recursion depends on HasChild, not on the contents of Children. Children added
            // without setting HasChild are not disposed with their parent.
            if (disposing && (HasChild))
            {
                foreach (SharedAccessGridItem child in Children)
                    child.Dispose(disposing);
            }

			// Only the references are dropped here, and the adapters themselves are not disposed.
			// This is why bindings must be cleared before disposing.
			m_SharedIoAssignmentPropertyAdapter = null;
			m_SharedNamePropertyAdapter = null;
			m_ConfigObject = null;
            m_IsDisposed = true;
        }

        /// <summary>
        /// Call this function when the item is no longer needed. Do not forget to clear all bindings before that!
        /// </summary>  
        public void Dispose()
        {
            // Passing true cascades disposal to the child rows.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Methods
    }
}
