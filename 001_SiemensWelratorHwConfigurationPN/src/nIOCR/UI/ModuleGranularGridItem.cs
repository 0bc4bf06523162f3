using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI
{
    /// <summary>
    /// Represents one row of item in the grid.
    /// </summary>
    internal class ModuleGranularGridItem : IDisposable
    {
        private readonly string  m_Name;
        private int m_HierarchyLevel = 1;
        private bool m_IsDisposed;
        private ICoreObject m_ConfigObject;
        private Basics.Basics.Actions.PropertyAdapterBase m_SharedIoAssignmentPropertyAdapter;
        private Basics.Basics.Actions.PropertyAdapterBase m_AdjustableUpdateTimeComboBox;
        private Basics.Basics.Actions.PropertyAdapterBase m_AdjustableUpdateModeComboBox;
        private IConfigObject m_InterfaceSubmodule;

        /// <summary>
        /// Name of the module grid item
        /// </summary>
        public string Name { get { return m_Name; } }

        /// <summary>
        /// Gets the Adjustable update mode property adapter object
        /// </summary>
        /// <returns> Object of IPropertyAdapter type</returns>
        public IPropertyAdapter AdjustableUpdateModeComboBox
        {
            get
            {
                // Reading this getter has side effects: any shared I/O assignment other than "0"
                // makes the mode read-only and clears its value.
                if (m_AdjustableUpdateModeComboBox != null && m_SharedIoAssignmentPropertyAdapter != null && m_SharedIoAssignmentPropertyAdapter.PropertyValue.ToString() != "0")
                {
                    m_AdjustableUpdateModeComboBox.ReadOnly = true;
                    m_AdjustableUpdateModeComboBox.PropertyValue = ""; 
                }
                return m_AdjustableUpdateModeComboBox;
            }
        }

        /// <summary>
        /// Hierarchy level of the module grid item
        /// </summary>
        public int HierarchyLevel
        {
            get { return m_HierarchyLevel; }
        }

        /// <summary>
        /// Gets the shared IO assignment property adapter object
        /// </summary>
        /// <returns> Object of IPropertyAdapter type</returns>
        public IPropertyAdapter SharedIoAssignmentPropertyAdapter { get { return m_SharedIoAssignmentPropertyAdapter; } }    

        /// <summary>
        /// Gets the adjustable update time property adapter object
        /// </summary>
        /// <returns> Object of IPropertyAdapter type</returns>
        public IPropertyAdapter AdjustableUpdateTimeComboBox
        {
            get
            {
                // Same shared I/O rule as the update mode: a non-"0" assignment locks and clears
                // the update time.
                if(m_SharedIoAssignmentPropertyAdapter != null && m_SharedIoAssignmentPropertyAdapter.PropertyValue.ToString() != "0") 
                {
                    m_AdjustableUpdateTimeComboBox.ReadOnly = true;
                    m_AdjustableUpdateTimeComboBox.PropertyValue = ""; 
                }
                else if (m_AdjustableUpdateModeComboBox != null && m_AdjustableUpdateModeComboBox.PropertyValue.ToString() == m_AdjustableUpdateModeComboBox.NamedValues[0].ToString())
                {
                    m_AdjustableUpdateTimeComboBox.ReadOnly = true;
                    // Three decimals with the invariant culture, so 1.5 becomes "1.500" with a
                    // period on any UI language.
                    m_AdjustableUpdateTimeComboBox.PropertyValue = Common.SubmoduleGranularUtility.GetSpecificSubmoduleFrameUpdateTime(m_InterfaceSubmodule, OwnerConfigObject.CoreObject, true).ToString("0.000",CultureInfo.InvariantCulture);
                }
                return m_AdjustableUpdateTimeComboBox;
            }
        }
       
        /// <summary>
        /// Gets or sets the parent grid item
        /// </summary>
        /// <returns> Object of ModuleGranularGridItem type</returns>
        public ModuleGranularGridItem Parent { get; set; }
       
        /// <summary>
        /// Gets or sets the children of grid item
        /// </summary>
        /// <returns> List of ModuleGranularGridItem type</returns>
        public List<ModuleGranularGridItem> Children { get; set; }
        
        /// <summary>
        /// This indicates whether the item has any child element
        /// </summary>
        /// <returns> True, if the item has child, false otherwise</returns>
        public bool HasChild { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this item is collapsed 
        /// </summary>
        /// <returns> True, if the item is collapsed, false otherwise</returns>
        public bool IsCollapsed { get; set; }

        /// <summary>
        /// Gets a value indicating whether whether the gridview item is disposed or not
        /// </summary>
        /// <returns> True, if the gridview item is disposed, false otherwise</returns>
        public bool IsDisposed { get { return m_IsDisposed; } }

        /// <summary>
        /// Gets the core object of the grid item
        /// </summary>
        /// <returns> Object of ICoreObject type</returns>
        public ICoreObject ConfigObject { get { return m_ConfigObject; } }

        /// <summary>
        /// Gets or sets the Value of the module granular grid item
        /// </summary>
        /// <returns> Object of type Object</returns>
        public Object ItemValue { get; set; }

        /// <summary>
        /// Gets or sets the owner object of the module granular gridview item
        /// </summary>
        /// <returns> Object of IConfigBase type</returns>
        public IConfigBase OwnerConfigObject { get; set; }

        /// <summary>
        /// Constructor of ModuleGranularGridItem which initializes an instance of this class
        /// </summary>
        /// <param name="module">The <b>module</b> contains the configuration data</param>
        /// <param name="cpu">The <b>cpu</b> of devices</param>
        /// <param name="isCPUSupportShared">The <b>isCPUSupportShared</b> is determined depend on the cpu support shared communication</param>
        /// <param name="createCustomPropertyAdapterCallback">Call back method that creates the shared IO assignment property adapter</param>
        /// <param name="adjustableUpdateModeComboBox">Object of type <b> ModuleGranularUpdateTimePropertyAdapter </b></param>
        /// <param name="adjustableUpdateTimeComboBox">Object of type <b> ModuleGranularUpdateTimePropertyAdapter </b></param>
        /// <param name="hierarchyLevel">The <b>hierarchyLevel</b> of grid</param>
        /// <param name="interfaceSubmodule">The <b>interfaceSubmodule</b> which contains the configuration data at interface module</param>
        public ModuleGranularGridItem(ICoreObject module, ICoreObject cpu, bool isCPUSupportShared, CreateSharedIoAssignmentPropertyAdapterCallback createCustomPropertyAdapterCallback, ModuleGranularUpdateTimePropertyAdapter adjustableUpdateModeComboBox, ModuleGranularUpdateTimePropertyAdapter adjustableUpdateTimeComboBox, int hierarchyLevel, IConfigBase interfaceSubmodule)
        {
            // Dispose walks Children only while HasChild is true, so whoever adds children must
            // also set this flag.
            HasChild = false;
            IsCollapsed = true;
            Children = new List<ModuleGranularGridItem>();

            m_ConfigObject = module;
            m_HierarchyLevel = hierarchyLevel;
            if (adjustableUpdateTimeComboBox != null)
            {
                // The adapter is linked back to this row before being stored, so it can reach the
                // row's data.
                adjustableUpdateTimeComboBox.PropertyGridItem = this;
                m_AdjustableUpdateTimeComboBox = adjustableUpdateTimeComboBox;
            }
            if (adjustableUpdateModeComboBox != null)
            {
                adjustableUpdateModeComboBox.PropertyGridItem = this;
                m_AdjustableUpdateModeComboBox = adjustableUpdateModeComboBox;
            }

            m_InterfaceSubmodule = interfaceSubmodule?.ConfigObject;   

            if (createCustomPropertyAdapterCallback != null)
            {
                // The callback receives this item before m_Name is set, but after the mode and
                // time adapters are stored. The "as" cast leaves the adapter null if the callback
                // returns another type.
                m_SharedIoAssignmentPropertyAdapter = 
                    createCustomPropertyAdapterCallback(module, this, cpu, isCPUSupportShared, m_InterfaceSubmodule) as Basics.Basics.Actions.PropertyAdapterBase;
            }

            // A null module still gets its adapters, but Name stays null because it can only be
            // assigned here.
            if (m_ConfigObject==null)
            {
                return;
            }

            m_Name = Basics.Utilities.AttributeUtilities.GetName(m_ConfigObject);
        }

        /// <summary>
        /// Each adapter can be null if the constructor got none or the callback returned none, so
        /// every refresh is guarded.
        /// </summary>
        public void RefreshPropertyAdapters()
        {
            if (m_SharedIoAssignmentPropertyAdapter != null)
            {
                m_SharedIoAssignmentPropertyAdapter.Refresh(PropertyChangedReason.Any, true);
            }
            if (m_AdjustableUpdateTimeComboBox != null)
            {
                m_AdjustableUpdateTimeComboBox.Refresh(PropertyChangedReason.Any, true);
            }
            if (m_AdjustableUpdateModeComboBox != null)
            {
                m_AdjustableUpdateModeComboBox.Refresh(PropertyChangedReason.Any, true);
            }
        }      

        #region IDisposable Members
        /// <summary>
        /// Method that releases the gridview item and, when disposing, its children
        /// </summary>
        /// <param name="disposing">If disposing equals true, the children 
        /// of the item are disposed as well.</param>
        internal void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the item is marked disposed.
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // Children are released only on an explicit Dispose, each one recursively with
                    // its own children.
                    if (HasChild)
                    {
                        foreach (ModuleGranularGridItem item in Children)
                        {
                            item.Dispose(true);
                        }
                    }
                }
                // Dropping these references stops the row from holding its adapters and core
                // object after disposal.
                m_SharedIoAssignmentPropertyAdapter = null;
                m_AdjustableUpdateTimeComboBox = null;
                m_AdjustableUpdateModeComboBox = null;
                m_ConfigObject = null;
                m_IsDisposed = true;
            }
        }

        /// <summary>
        /// This method releases the module grid view item.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the children, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
