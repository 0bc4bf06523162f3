using System.Collections.Generic;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The rows of the isochronous-modules grid of a property view: one row a module (or submodule), read through the
    /// item business logic of the name given (name, slot, isochronous mode); the mode can be switched unless the view is
    /// read-only.
    /// </summary>
    public abstract class IsoModulesViewDataBase : ViewData
    {
        public const string ColumnName = "Heading_IsoColumn_Name";
        public const string ColumnSlot = "Heading_IsoColumn_Slot";
        public const string ColumnIsoMode = "Heading_IsoColumn_IsoMode";

        protected IsoModulesViewDataBase(IConfigBase owner, string itemBLServiceName, bool isReadOnly)
        {
            Owner = owner;
            ItemBLServiceName = itemBLServiceName;
            IsReadOnly = isReadOnly;
        }

        /// <summary>The controller or interface whose modules are shown.</summary>
        public IConfigBase Owner { get; }

        /// <summary>The business logic each row is read through.</summary>
        public string ItemBLServiceName { get; }

        public bool IsReadOnly { get; }

        public bool IsDisposed { get; private set; }

        public void CreateColumns()
        {
            AddColumn(ColumnName, nameof(IsoModuleItem.Name), null);
            AddColumn(ColumnSlot, nameof(IsoModuleItem.SlotNumber), null);
            AddColumn(ColumnIsoMode, nameof(IsoModuleItem.ClockSyncMode), null);
        }

        /// <summary>The rows anew: one for each item business logic, in order.</summary>
        public void Reload(IEnumerable<IBLService> itemServices)
        {
            DeleteRows(AreaDescription.AllRows);
            if (itemServices == null)
            {
                return;
            }
            foreach (IBLService itemService in itemServices)
            {
                InsertRow(null, true, new IsoModuleItem(itemService, IsReadOnly), null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;
            base.Dispose(disposing);
        }

        /// <summary>A row of the grid: a module through its item business logic.</summary>
        public sealed class IsoModuleItem
        {
            private readonly IBLService m_Service;
            private readonly bool m_IsReadOnly;

            public IsoModuleItem(IBLService service, bool isReadOnly)
            {
                m_Service = service;
                m_IsReadOnly = isReadOnly;
            }

            public string Name => m_Service?.GetBLProperty<string>("Name")?.PropertyValue;

            public string SlotNumber => m_Service?.GetBLProperty<string>("SlotNumber")?.PropertyValue;

            /// <summary>Whether the module runs isochronously; a read-only view or module keeps its value.</summary>
            public bool ClockSyncMode
            {
                get { return m_Service?.GetBLProperty<bool>("ClockSyncMode")?.PropertyValue ?? false; }
                set
                {
                    if (!IsReadOnly)
                    {
                        m_Service.GetBLProperty<bool>("ClockSyncMode").PropertyValue = value;
                    }
                }
            }

            /// <summary>A module that needs the isochronous mode, or a read-only view, can't switch it.</summary>
            public bool IsReadOnly => m_IsReadOnly || m_Service == null || (m_Service.GetBLProperty<bool>("IsochronousModeRequired")?.PropertyValue ?? false);
        }
    }
}
