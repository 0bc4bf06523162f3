/*
 * Builds a grid that lists, for each virtual device found under an interface submodule, the
 * device's diagnostic virtual submodule with a role text and its start address. Initialize must
 * run first: it fills the column captions and the items, creates the grid, registers the columns,
 * binds this object as the grid data and inserts one row per item. When the grid asks for a cell,
 * ObjectAttributeFactory passes it to the row's item, which returns a property adapter for that
 * column. Writing an address through the adapter stores it on the submodule and its partner, then
 * refreshes the shared property view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
   internal class PnDxDiagnosticGrid : ViewData
   {
      #region Fields

      /// <summary>
      /// Created in Initialize, so it is null before that call and again after Dispose.
      /// </summary>
      private Grid m_Grid;

      /// <summary>
      /// AddColumns reads index 0 as the device caption and index 1 as the address caption, so the
      /// order in which they are added matters.
      /// </summary>
      private List<string> m_ColumnHeaders;

      /// <summary>
      /// Holds one item per virtual device that has a diagnostic virtual submodule. Devices without
      /// one add no row.
      /// </summary>
      private List<PnDxDiagnosticGridItem> m_GridItems;

      private IConfigBase m_InterfaceSubmodule;

      /// <summary>
      /// Handed to every item so that an address edit can refresh the property view.
      /// </summary>
      private IPropertyViewControlWrapper m_PvcWrapper;

      #endregion //Fields


      #region Properties

      public Grid Grid
      {
         get
         {
            return m_Grid;
         }
      }

      public List<PnDxDiagnosticGridItem> GridItems
      {
         get
         {
            return m_GridItems;
         }
      }

      #endregion //Properties


      #region Construction and Destruction

      public PnDxDiagnosticGrid(IConfigBase interfaceSubmodule, IPropertyViewControlWrapper pvcWrapper)
      {
         m_InterfaceSubmodule = interfaceSubmodule;
         m_PvcWrapper = pvcWrapper;
      }

      /// <summary>
      /// Clean-up runs only on explicit disposal. The finalizer path returns at once and does not
      /// call the base Dispose.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (!disposing)
         {
            return;
         }

         if (m_Grid != null)
         {
            m_Grid.Dispose();
            m_Grid = null;
         }

         m_ColumnHeaders = null;
         m_GridItems = null;
         m_InterfaceSubmodule = null;

         base.Dispose(true);
      }

      #endregion //Construction and Destruction


      #region ViewData members

      /// <summary>
      /// The grid asks for an attribute per row object and member. For an item, the member is a
      /// column member name such as "DiagnosticDevice", and it is mapped to an adapter. An unknown
      /// member gets a null adapter. Any other row object goes to the base factory.
      /// </summary>
      public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
      {
         PnDxDiagnosticGridItem pnDxDiagnosticGridItem = referredObject as PnDxDiagnosticGridItem;
         if (pnDxDiagnosticGridItem != null)
         {
            ObjectAttribute objectAttribute = new ObjectAttribute(referredObject, member);
            objectAttribute.PropertyAdapter = pnDxDiagnosticGridItem.GetPropertyAdapter(member);
            return objectAttribute;
         }

         return base.ObjectAttributeFactory(referredObject, member);
      }

      #endregion // ViewData methods


      #region Methods

      /// <summary>
      /// The order matters: captions must exist before AddColumns indexes them, items must exist
      /// before InsertRows, and GridData is bound before the rows are inserted. DoOperation runs
      /// last, after all settings are applied.
      /// </summary>
      public void Initialize()
      {
         InitializeColumnHeaders();

         InitializeGridItems();

         m_Grid = new Grid();
         m_Grid.Create(null);
         AddColumns();

         m_Grid.Body.GridData = this;

         InsertRows();

         CustomizeGrid();
         m_Grid.DoOperation();
      }

      private void CustomizeGrid()
      {
         m_Grid.AccessibleName = "PnDxDiagnosticGrid";
         m_Grid.Name = "PnDxDiagnosticGrid";
         m_Grid.Location = new Point(0, 0);

         m_Grid.ColumnHeader.AllowColumnReorder = false;
         m_Grid.RowHeader.RowHeaderVisible = true;
         m_Grid.RowHeader.AllowRowReorder = false;

         m_Grid.Body.GridLayout.DefaultInputRow = false;
         m_Grid.Body.DisplayContextMenu = false;

         m_Grid.Body.SelectionManager.SelectionMode = SelectionMode.SingleCell;
      }

      private void InitializeColumnHeaders()
      {
         m_ColumnHeaders = new List<string>();

         // The first caption is the name of the interface submodule's container, or empty when
         // there is none.
         m_ColumnHeaders.Add(GetCpuName(m_InterfaceSubmodule.CoreObject));
         m_ColumnHeaders.Add(new MultiLanguageString("DiagnosticAddressColumn", typeof(PnDxDetailDialogController)).ToString());
      }

      /// <summary>
      /// Returns the container's name through PnDxUtility.GetName. A null input or a null container
      /// gives an empty string, not null.
      /// </summary>
      private string GetCpuName(ICoreObject interfaceSubmodule)
      {
         if (interfaceSubmodule != null)
         {
            ICoreObject device = NavigationUtilities.GetContainer(interfaceSubmodule);
            if (device != null)
            {
               return PnDxUtility.GetName(device);
            }
         }

         return string.Empty;
      }

      private void InitializeGridItems()
      {
            m_GridItems = new List<PnDxDiagnosticGridItem>();
			// A null or empty device list leaves m_GridItems empty, and the grid then shows no
			// rows.
			List<ICoreObject> allVirtualDevicesIncludeSF = PnDxUtility.GetAllVirtualDevices(m_InterfaceSubmodule.CoreObject, includeSF: false);
            if (allVirtualDevicesIncludeSF != null && allVirtualDevicesIncludeSF.Count > 0)
            {
                // Computed once and passed to every item. When it is true, each address cell is
                // created read-only.
                bool isReadonly = PnDxUtility.ExistsCorruptDirectDataExchange(m_InterfaceSubmodule.CoreObject);
				foreach(ICoreObject virtualDevice in allVirtualDevicesIncludeSF)
				{
					//get diagnostic data
					ICoreObject diagVirtualSubmodule = PnDxUtility.GetDiagnosticVirtualSubmodule(virtualDevice);
					if (diagVirtualSubmodule != null)
					{
						IConfigBase diagConfigObject = m_InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(diagVirtualSubmodule);
						PnDxDiagnosticGridItem item = new PnDxDiagnosticGridItem(diagConfigObject, m_PvcWrapper, isReadonly);

						//get device
						IConfigBase virtualSubmoduleConfigObject = m_InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDevice);
						// The role text comes from the virtual device's config object together
						// with the diagnostic submodule.
						item.SetDevice(GetDeviceValue(virtualSubmoduleConfigObject.CoreObject, diagConfigObject.CoreObject));

						//get address
						item.SetAddress(GetAddressValue(diagConfigObject));

						m_GridItems.Add(item);
					}
				}
			}
      }

      /// <summary>
      /// The sender test runs first, so a device that passes it never reaches the receiver branch.
      /// A receiver is named after the CPU of its partner's interface submodule. If neither test
      /// passes, or the partner or its interface is missing, the result is an empty string.
      /// SetDevice then ignores it and the device cell stays null.
      /// </summary>
      private string GetDeviceValue(ICoreObject virtualDevice, ICoreObject virtualSubmodule)
      {
         if (PnDxUtility.IsVirtualDxDeviceSender(virtualDevice))
         {
            return new MultiLanguageString("DiagnosticSender", typeof(PnDxDetailDialogController)).ToString();
         }

         if (PnDxUtility.IsVirtualDxDeviceReceiver(virtualDevice))
         {
            ICoreObject partnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(virtualSubmodule);
            if (partnerVirtualSubmodule != null)
            {
               ICoreObject interfaceSubmodule = PnDxUtility.GetInterfaceSubmodule(partnerVirtualSubmodule);
               if (interfaceSubmodule != null)
               {
                  string name = GetCpuName(interfaceSubmodule);
                  return new MultiLanguageString("DiagnosticReceiver", typeof(PnDxDetailDialogController), name).ToString();
               }
            }
         }

         return string.Empty;
      }

      /// <summary>
      /// For example, a start address of 256 gives the text "256".
      /// </summary>
      private string GetAddressValue(IConfigBase virtualSubmodule)
      {
         int startAddress = PnDxHelper.GetStartAddress(virtualSubmodule);
         return startAddress.ToString();
      }

      #endregion //Methods

      #region Grid Specific Methods

      private void AddColumns()
      {
         // This four-argument call and the one in the helper below resolve to the inherited
         // overload, since this class declares only the six-argument AddColumn.
         AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
         // The member names must equal the item's DeviceId and AddressId, or GetPropertyAdapter
         // returns null for these cells.
         AddColumn("DiagnosticDevice", m_ColumnHeaders[0], new StringCellPainter(), new StringCellEditor(), 250, Alignment.Left);
         AddColumn("DiagnosticAddress", m_ColumnHeaders[1], new StringCellPainter(), new StringCellEditor(), 150, Alignment.Left);
      }

      /// <summary>
      /// Creates the visible column keyed by its caption, then maps that caption to the item
      /// member. columnPainter must not be null, because its alignment is set here.
      /// </summary>
      private void AddColumn(string memberName, string columnIdent, CellPainter columnPainter, CellEditor columnEditor, int width, Alignment alignment)
      {
         Column column = m_Grid.AddColumn(columnIdent, null);
         column.Painter = columnPainter;
         column.Editor = columnEditor;
         column.Width = width;
         columnPainter.TextAlignment = alignment;
         AddColumn(columnIdent, memberName, null, 0);
      }

      /// <summary>
      /// Each row goes in after the previous one, starting from TopRow, so the grid shows the rows
      /// in the same order as m_GridItems.
      /// </summary>
      private void InsertRows()
      {
         object startingRowIdent = AreaDescription.TopRow;
         if (m_GridItems != null)
         {
            foreach (PnDxDiagnosticGridItem item in m_GridItems)
            {
               startingRowIdent = InsertRow(item, startingRowIdent);
            }
         }
      }

      private object InsertRow(PnDxDiagnosticGridItem gridItem, object startingRowIdent, bool directionFlag = true)
      {
         InsertRow(startingRowIdent, directionFlag, gridItem.RowIdent);

         // The cast relies on the base InsertRow having created an ArrayList entry for this row
         // identifier.
         ArrayList columnList = (ArrayList)RowCellAssoc[gridItem.RowIdent];
         columnList.Add(gridItem);
         columnList.Add(new RowHeaderObject(string.Empty));

         return gridItem.RowIdent;
      }

      #endregion
   }

   internal class PnDxDiagnosticGridItem : IDisposable
   {
      #region Fields

      /// <summary>
      /// These strings are used both as adapter property names and as the member names registered
      /// in AddColumns.
      /// </summary>
      public const string DeviceId = "DiagnosticDevice";
      public const string AddressId = "DiagnosticAddress";

      private object m_RowIdent;

      private ThinPropertyAdapter m_DevicePropertyAdapter;
      private ThinPropertyAdapter m_AddressPropertyAdapter;

      private string m_Device;
      private string m_Address;

      private IConfigBase m_VirtualSubmodule;

      private IPropertyViewControlWrapper m_PvcWrapper;
      private bool m_IsReadOnly;

      #endregion //Fields


      #region Properties

      public object RowIdent
      {
         get
         {
            return m_RowIdent;
         }
         set
         {
            m_RowIdent = value;
         }
      }

      #endregion //Properties


      #region Construction

      public PnDxDiagnosticGridItem(IConfigBase virtualSubmodule, IPropertyViewControlWrapper pvcWrapper, bool isReadOnly)
      {
         // The item is its own row identifier, so rows are told apart by object reference.
         RowIdent = this;

         m_VirtualSubmodule = virtualSubmodule;
         m_PvcWrapper = pvcWrapper;
         m_IsReadOnly = isReadOnly;
      }

      #endregion //Construction


      #region Methods

      /// <summary>
      /// A null or empty value is ignored, and the value held before stays in place.
      /// </summary>
      public void SetDevice(string value)
      {
         if (string.IsNullOrEmpty(value))
         {
            return;
         }

         m_Device = value;
      }

      public void SetAddress(string value)
      {
         if (string.IsNullOrEmpty(value))
         {
            return;
         }

         m_Address = value;
      }

      /// <summary>
      /// Each call builds a new adapter and replaces the stored one. The device adapter is always
      /// read-only. The address adapter is read-only only when the constructor flag says so. Any
      /// other column id returns null.
      /// </summary>
      public IPropertyAdapter GetPropertyAdapter(string columnId)
      {
         switch (columnId)
         {
            case DeviceId:
               m_DevicePropertyAdapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
               m_DevicePropertyAdapter.PropertyName = DeviceId;
               m_DevicePropertyAdapter.PropertyType = typeof(string);
               m_DevicePropertyAdapter.GetHandler = new GetPropertyCallback(GetDevice);
               m_DevicePropertyAdapter.ReadOnly = true;
               m_DevicePropertyAdapter.Enable = true;
               return m_DevicePropertyAdapter;
            case AddressId:
               m_AddressPropertyAdapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
               m_AddressPropertyAdapter.PropertyName = AddressId;
               m_AddressPropertyAdapter.PropertyType = typeof(string);
               m_AddressPropertyAdapter.GetHandler = new GetPropertyCallback(GetAddress);
               m_AddressPropertyAdapter.SetHandler = new SetPropertyCallback(SetAddress);
               m_AddressPropertyAdapter.ReadOnly = m_IsReadOnly;
               m_AddressPropertyAdapter.Enable = true;
               return m_AddressPropertyAdapter;
            default:
               return null;
         }
      }

      #endregion //Methods


      #region IDisposable Implementation

      public void Dispose()
      {
         m_DevicePropertyAdapter = null;
         m_AddressPropertyAdapter = null;
      }

      #endregion //IDisposable Implementation


      #region Property Accessor Methods

      private object GetDevice(PropertyAdapterBase info)
      {
         return m_Device;
      }

      private object GetAddress(PropertyAdapterBase info)
      {
         return m_Address;
      }

      /// <summary>
      /// Example: "512" becomes 512 and is written to this submodule. Text such as "abc", or a
      /// number too large for an int, becomes -1 and nothing is written, as with any negative
      /// number. A null value converts to 0 and is written. Other conversion exceptions are not
      /// caught here. This method does not change m_Address.
      /// </summary>
      private void SetAddress(PropertyAdapterBase info, object value)
      {
         int intVal;
         try
         {
            intVal = Convert.ToInt32(value);
         }
         catch (System.FormatException)
         {
            intVal = -1;
         }
         catch (System.OverflowException)
         {
            intVal = -1;
         }

         if (intVal >= 0)
         {
            PnDxHelper.SetStartAddress(m_VirtualSubmodule, intVal);

            // The partner is found from this submodule's core object. Its start address is set
            // only when a config object resolves for it, which keeps both ends at the same value.
            ICoreObject isocSF = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject);
            IConfigBase isocConfigObject = m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(isocSF);
            if (isocConfigObject != null)
            {
               PnDxHelper.SetStartAddress(isocConfigObject, intVal);
            }
         }

         // The view is refreshed even when the value was rejected.
         UpdatePropertyView();
      }

      #endregion //Property Accessor Methods


      #region Private methods

      /// <summary>
      /// Does nothing when no wrapper was supplied.
      /// </summary>
      private void UpdatePropertyView()
      {
         if (m_PvcWrapper != null)
         {
            m_PvcWrapper.UpdatePropertyView();
         }
      }

      #endregion //Private methods
   }
}
