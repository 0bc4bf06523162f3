using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Entities;
using Siemens.Welrator.Safety.Hwcn.UI.Resources;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
    /// <summary>
    /// GridData implementation of the FAddress Assignment UI, injected via IoC.
    /// It also holds the items to assign
    /// </summary>
    internal class AssignFAddressGridData : BaseGridData, IAssignFAddressGridData
    {
        #region nested types

        /// <summary>
        /// Holds the column names for the FAddress Assign Grid UI
        /// </summary>
        private class ColumnNamesDec
        {
            
            #region Properties

            /// <summary>
            ///     Gets column name for assign operation
            /// </summary>
            internal string Assign { get; }

            /// <summary>
            ///     Gets column name for failsafe indication column
            /// </summary>
            internal string FailsafeIndication { get; }

            /// <summary>
            ///     Gets column name for Module name
            /// </summary>
            internal string ModuleName { get; }

            /// <summary>
            ///     Gets column name for Rack
            /// </summary>
            internal string Rack { get; }

            /// <summary>
            ///     Gets column name for Slot type
            /// </summary>
            internal string Slot { get; }

            /// <summary>
            ///     Gets column name for Module type name
            /// </summary>
            internal string Type { get; }

            /// <summary>
            ///     Gets column name for Order number
            /// </summary>
            internal string OrderNo { get; }

            /// <summary>
            ///     Gets column name for FBaseId
            /// </summary>
            internal string FBaseId { get; }

            /// <summary>
            ///     Gets column name for FSourceAddress
            /// </summary>
            internal string FSourceAddress { get; }

            /// <summary>
            ///     Gets column name for FDestination address
            /// </summary>
            internal string FDestAddress { get; }

            /// <summary>
            ///     Gets column name for status info about the module
            /// </summary>
            internal string StatusIcon { get; }

            /// <summary>
            ///     Gets column name for module status text
            /// </summary>
            internal string State { get; }

            /// <summary>
            ///     Gets column name for Module Identification
            /// </summary>
            internal string Identification { get; }

            /// <summary>
            ///     Gets column name for Confirm operation
            /// </summary>
            internal string Confirm { get; }

            #endregion

            #region Constructor

            internal ColumnNamesDec()
            {
                Assign = new MultiLanguageString("GridHeaderAssign", typeof(Resources.Resources)).ToString();
                FailsafeIndication = "...";
                ModuleName = new MultiLanguageString("GridHeaderModule", typeof(Resources.Resources)).ToString();
                Rack = new MultiLanguageString("GridHeaderRack", typeof(Resources.Resources)).ToString();
                Slot = new MultiLanguageString("GridHeaderSlot", typeof(Resources.Resources)).ToString();
                Type = new MultiLanguageString("GridHeaderType", typeof(Resources.Resources)).ToString();
                OrderNo = new MultiLanguageString("GridHeaderOrderNo", typeof(Resources.Resources)).ToString();
                FBaseId = new MultiLanguageString("GridHeaderFBaseId", typeof(Resources.Resources)).ToString();
                FSourceAddress = new MultiLanguageString("GridHeaderFSourceAddress", typeof(Resources.Resources)).ToString();
                FDestAddress = new MultiLanguageString("GridHeaderFDestAddress", typeof(Resources.Resources)).ToString();
                StatusIcon = "  ";
                State = new MultiLanguageString("GridHeaderState", typeof(Resources.Resources)).ToString();
                Identification = new MultiLanguageString("GridHeaderIdentification", typeof(Resources.Resources)).ToString();
                Confirm = new MultiLanguageString("GridHeaderConfirm", typeof(Resources.Resources)).ToString();
            }

            #endregion
        }

        private struct ColumnIdentifiers
        {
            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string AssignCheckboxState = "AssignCheckboxState";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string FailsafeIcon = "FailsafeIcon";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string Name = "Name";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string Rack = "Rack";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string Slot = "Slot";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string Type = "Type";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string OrderNumber = "OrderNumber";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string FBaseId = "FBaseId";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string FSourceAddress = "FSourceAddress";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string FDestinationAddress = "FDestinationAddress";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string ModuleOnlineStateIcon = "ModuleOnlineStateIcon";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string ModuleOnlineStateText = "ModuleOnlineStateText";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string ModuleIdentificationText = "ModuleIdentificationText";

            /// <summary>
            ///     Name to identify the column in the viewdata.
            /// </summary>
            internal const string ConfirmCheckboxCheckState = "ConfirmCheckboxState";
        }

        public enum ItemsSelection
        {
            None,
            Some,
            All
        }

        #endregion

        #region Fields

        /// <summary>
        ///     holds the online updater
        /// </summary>
        private IAssignFAddressGridDataOnlineHandler m_AddressGridDataOnlineHandler;

        /// <summary>
        ///     holds the dil failsafe module representing the calling module
        /// </summary>
        private readonly IFailsafeNoDilService m_FailsafeNoDilService;

        /// <summary>
        ///     holds the hashtable for the module status icons
        /// </summary>
        private ItemHashtable m_StateImages;

        /// <summary>
        ///     holds the hashtable for the failsafe symbols
        /// </summary>
        private ItemHashtable m_FailsafeImages;

        /// <summary>
        ///     holds the hashtable for the checkbox states
        /// </summary>
        private ItemHashtable m_CheckBoxStates;

        /// <summary>
        ///     indicates if this gets disposed already
        /// </summary>
        private bool m_IsDisposed;

        #endregion
        
        #region events

        public event EventHandler AutomatedTerminationRequest;
        public event EventHandler SerialNumberInvalidMessageInfo;

        #endregion EventHandlers

        #region Properties

        /// <summary>
        /// Gets if this GridData contains hierarchical data or not.
        /// </summary>
        public override bool ContainsHierarchyData => true;

        /// <summary>
        /// Gets the column names of the grid.
        /// </summary>
        private ColumnNamesDec ColumnNames { get; }

        /// <summary>
        ///     Gets the DNM failsafe module representing the parent module
        /// </summary>
        private IFailsafeNoDilHeadModule NoDilHeadModule { get; }

        /// <summary>
        ///     Gets the grid data manager for the Head grid data item
        /// </summary>
        private IHeadModuleGridDataItemCheckBoxHandler HeadGridDataItemManager { get; }

        /// <summary>
        ///     Gets the calling module - could either be CPU or NoDildeviceHead
        /// </summary>
        private IConfigBase CallingModule { get; }

        /// <summary>
        ///     Gets the current userdialog - needed for enabling and disabling buttons
        /// </summary>
        private AssignFAddressUserControl AssignFAddressUserDialog =>
            // may not be nice, but saves object injection
            (AssignFAddressUserControl) m_RelatedGrid.BaseControl.Parent.Parent;

        /// <summary>
        ///  True if a modulefamily is provided which doesn't allow multi module selection in context menu
        /// </summary>
        public bool OnlyOneModuleMayBeSelected => !NoDilHeadModule.MultiModuleSelectionAllowed();

        /// <summary>
        ///  True if serial number method should be used as identification
        /// </summary>
        public bool IdentifyBySerialNumber { get; private set; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="grid">The grid to use for showing</param>
        /// <param name="caller">the calling module</param>
        ///<param name="addressGridDataOnlineHandler">the updated for online Info</param>
        ///<param name="failsafeNoDilService">the Failsafe Service</param>
        /// <param name="synchronizeJobId"></param>
        public AssignFAddressGridData(
            IGrid grid,
            IConfigBase caller,
            IAssignFAddressGridDataOnlineHandler addressGridDataOnlineHandler,
            IFailsafeNoDilService failsafeNoDilService,
            int synchronizeJobId)
            : base(grid)
        {
            // All three dependencies are required; a null one throws before any head module is
            // created.
            CallingModule = caller ?? throw new ArgumentNullException(nameof(caller));
            m_AddressGridDataOnlineHandler =
                addressGridDataOnlineHandler ?? throw new ArgumentNullException(nameof(addressGridDataOnlineHandler));
            m_FailsafeNoDilService =
                failsafeNoDilService ?? throw new ArgumentNullException(nameof(failsafeNoDilService));
            ColumnNames = new ColumnNamesDec();
            
            // CreateOMIForCaller only supports CPU and module
            if (!(DeviceItemType.IsCpu(CallingModule) || DeviceItemType.IsHeadmodule(CallingModule) || DeviceItemType.IsModule(CallingModule)))
            {
                throw new InvalidOperationException("The dialog was called for an invalid module.");
            }

            NoDilHeadModule = m_FailsafeNoDilService.CreateNoDilHeadDeviceFromCaller(CallingModule, synchronizeJobId);
            // These handlers are removed on their first call; the termination handler is also
            // removed from the head module before its operations are cancelled.
            NoDilHeadModule.FALTerminationRequest += TerminationRequested;
            NoDilHeadModule.SerialNumberInvalidMessage += SerialNumberInvalid;
            HeadGridDataItemManager = new HeadModuleGridDataItemCheckBoxHandler(NoDilHeadModule);
            // The checkbox handler needs the head module, so it is created only after the head
            // module exists.
            HeadGridDataItemManager.SetAssignCheckboxForNoDilFailsafeModule(CallingModule);

            InitializeUiResources();
        }

        #region Initialization

        /// <summary>
        /// Loads the resources for the UI
        /// </summary>
        private void InitializeUiResources()
        {
            // The failsafe column maps cell values "0" and "1" to an empty icon and the failsafe
            // icon.
            m_FailsafeImages = new ItemHashtable
            {
                {Resources.Resources.EmptyIcon.ToBitmap(), "0"},
                {Resources.Resources.ICO_PE_StatusFailsafe.ToBitmap(), "1"}
            };

            // The status column maps cell values "0" to "5" to its icons, with "0" showing no
            // icon.
            m_StateImages = new ItemHashtable
            {
                {Resources.Resources.EmptyIcon, "0"},
                {Resources.Resources.ICO_PE_InfoWarning, "1"},
                {Resources.Resources.ICO_PE_InfoSuccess, "2"},
                {Resources.Resources.ICO_PE_InfoError, "3"},
                {Resources.Resources.ICO_PE_StatusOnDiagHWNotReachable, "4"},
                {Resources.Resources.ICO_PE_CompareOnUnEqual, "5"}
            };

            // Both checkbox columns use "0" for unchecked and "1" for checked.
            m_CheckBoxStates = new ItemHashtable
            {
                {"0", CheckState.Unchecked},
                {"1", CheckState.Checked}
            };
        }

        #endregion

        #region GridData Overloading

        /// <summary>
        /// Inserts each child directly below the previous one, the first directly below the parent,
        /// to keep the children in order. Returns the number of children even when a binding
        /// exception stops the insertion early.
        /// </summary>
        public override int ExpandRow(object rowIdentifier)
        {
            IAreaData startarea = null;

            var rootItem = (IAssignFAddressGridDataItem) rowIdentifier;
            try
            {
                foreach (IAssignFAddressGridDataItem child in rootItem.Children)
                {
                    if (startarea != null)
                    {
                        // The new area's first row identifier is the child just inserted, which
                        // becomes the anchor for the next child.
                        startarea = base.InsertRow(((object[]) startarea.ContainedArea.RowIdentifiers)[0], true, child, null);
                    }
                    else
                    {
                        startarea = base.InsertRow(rowIdentifier, true, child, null);
                    }

                    // associate again with RowHide
                    var model = (ArrayList) RowCellAssoc[child];
                    var rowHeader = new RowHeaderObject(string.Empty);
                    model.Add(child);
                    model.Add(rowHeader);

                    // Guarded because expanding a row twice would otherwise add the same key to
                    // the hierarchy table again.
                    if (!HierarchyAssociation.Contains(child))
                        HierarchyAssociation.Add(child, 2);
                }
            }
            catch (DataBindingException)
            {
                // catching silently - event "DataBindingComplete" must be caught other wise
            }

            // Marked expanded after the loop, so IsRowCollapsed reports the item state rather than
            // the base grid state.
            rootItem.IsCollapsed = false;
            return rootItem.Children.Count;
        }

        /// <summary>
        /// Child rows are deleted after the base collapse and the item is marked collapsed, so a
        /// later InsertRow or ExpandRow recreates them.
        /// </summary>
        public override int CollapseRow(object rowIdentifier)
        {
            int retVal = base.CollapseRow(rowIdentifier);
            var currItems = rowIdentifier as IAssignFAddressGridDataItem;
            if (currItems != null)
            {
                currItems.IsCollapsed = true;
                DeleteRows(currItems.Children.ToArray<object>());
            }

            return retVal;
        }

        public override IList GetAllChildren(object rowIdentifier)
        {
            // For grid data items the item's own child list is returned instead of the base
            // lookup.
            var checkBoxItems = (rowIdentifier as IAssignFAddressGridDataItem)?.Children as IList;
            if (checkBoxItems != null)
            {
                // these are direct copies and will not be used for manipulating the original objects and 
                // thus will not lead to the wrong access
                return checkBoxItems;
            }

            return base.GetAllChildren(rowIdentifier);
        }

        public override int GetHierarchyLevel(object rowIdent)
        {
            var item = rowIdent as IAssignFAddressGridDataItem;
            int retVal = base.GetHierarchyLevel(rowIdent);
            if (item != null)
            {
                retVal = item.HierarchyLevel;
            }

            return retVal;
        }

        public override object GetParent(object rowIdentifier)
        {
            object retVal = base.GetParent(rowIdentifier);

            // if we hit an object iwth parents, then we can be sure, that this is the correct type
            var assignItem = rowIdentifier as IAssignFAddressGridDataItem;
            if (assignItem != null)
            {
                retVal = assignItem.Parent;
            }

            return retVal;
        }

        public override bool HasChildRow(object rowIdentifier)
        {
            // see if we ask about an item
            bool retVal = base.HasChildRow(rowIdentifier);
            var row = rowIdentifier as IAssignFAddressGridDataItem;
            if (row != null)
                retVal = (row.Children.Count != 0);
            return retVal;
        }

        public override bool IsRowExpanded(object rowIdentifier)
        {
            return !IsRowCollapsed(rowIdentifier);
        }

        public override bool IsRowCollapsed(object rowIdentifier)
        {
            bool retVal = base.IsRowCollapsed(rowIdentifier);
            var gridItem = rowIdentifier as IAssignFAddressGridDataItem;
            if (gridItem != null)
                retVal = gridItem.IsCollapsed;
            return retVal;
        }

        /// <summary>
        /// Iterates RowIdentOrder directly while ExpandRow inserts rows; both this and
        /// CollapseAllRows rely on the base class tolerating changes to that collection during the
        /// loop.
        /// </summary>
        public override void ExpandAllRows()
        {
            foreach (object rowIdent in RowIdentOrder)
            {
                ExpandRow(rowIdent);
            }
        }

        public override void CollapseAllRows()
        {
            foreach (object rowIdent in RowIdentOrder)
            {
                CollapseRow(rowIdent);
            }
        }

        /// <summary>
        /// Top level rows are registered at hierarchy level 1 and their children at level 2. Unlike
        /// ExpandRow this uses Add without a Contains check, so inserting an item that is already
        /// registered throws.
        /// </summary>
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent,
            IList unaffectedColumns)
        {
            var item = (IAssignFAddressGridDataItem) newRowIdent;

            // resharper is nagging again - we need the variable later on
            var rowHeader = new RowHeaderObject(string.Empty);
            // Passes null for the unaffected columns regardless of the argument.
            IAreaData retVal = base.InsertRow(startingRowIdent, directionFlag, item, null);
            var model = (ArrayList) RowCellAssoc[item];
            model.Add(item);
            model.Add(rowHeader);

            HierarchyAssociation.Add(item, 1);

            // if the item is expanded, its children are inserted below it
            if (!item.IsCollapsed)
            {
                foreach (IAssignFAddressGridDataItem child in item.Children)
                {
                    rowHeader = new RowHeaderObject(string.Empty);
                    // Each child is anchored on the row inserted before it, so the children follow
                    // the parent in order; the returned area is that of the last child.
                    retVal = base.InsertRow(((object[]) retVal.ContainedArea.RowIdentifiers)[0], directionFlag, child, null);
                    model = (ArrayList) RowCellAssoc[child];
                    model.Add(child);
                    model.Add(rowHeader);

                    HierarchyAssociation.Add(child, 2);
                }

                return retVal;
            }

            return retVal;
        }

        #endregion

        #region Grid and UI preparation
        
        /// <summary>
        /// Sets the UI for the grid control
        /// </summary>
        protected override void AddColumns()
        {
            AddColumnsInGrid();
            AddColumnsInViewdata();
        }

        /// <summary>
        /// Customizes the UI after column addition
        /// </summary>
        protected override void FinishInitialization()
        {
            base.FinishInitialization();
            m_RelatedGrid.GridDragDrop.AllowDrag = false;
        }

        /// <summary>
        /// helper method to add columns in viewdata
        /// </summary>
        private void AddColumnsInViewdata()
        {
            // for assignment
            AddColumn(ColumnNames.Assign, ColumnIdentifiers.AssignCheckboxState,
                m_CheckBoxStates, 0);

            // for failsafe indication
            AddColumn(ColumnNames.FailsafeIndication, ColumnIdentifiers.FailsafeIcon,
                m_FailsafeImages, 0);

            AddColumn(ColumnNames.ModuleName, ColumnIdentifiers.Name,
                default, 0);

            AddColumn(ColumnNames.Rack, ColumnIdentifiers.Rack,
                default, 0);

            AddColumn(ColumnNames.Slot, ColumnIdentifiers.Slot,
                default, 0);

            AddColumn(ColumnNames.Type, ColumnIdentifiers.Type,
                default, 0);

            AddColumn(ColumnNames.OrderNo, ColumnIdentifiers.OrderNumber,
                default, 0);

            AddColumn(ColumnNames.FBaseId, ColumnIdentifiers.FBaseId,
                default, 0);

            AddColumn(ColumnNames.FSourceAddress, ColumnIdentifiers.FSourceAddress,
                default, 0);

            AddColumn(ColumnNames.FDestAddress, ColumnIdentifiers.FDestinationAddress,
                default, 0);

            AddColumn(ColumnNames.StatusIcon, ColumnIdentifiers.ModuleOnlineStateIcon,
                m_StateImages, 0);

            AddColumn(ColumnNames.State, ColumnIdentifiers.ModuleOnlineStateText,
                default, 0);

            AddColumn(ColumnNames.Identification, ColumnIdentifiers.ModuleIdentificationText,
                default, 0);

            AddColumn(ColumnNames.Confirm, ColumnIdentifiers.ConfirmCheckboxCheckState,
                m_CheckBoxStates, 0);
        }

        /// <summary>
        /// helper method to add columns in grid
        /// </summary>
        private void AddColumnsInGrid()
        {
            m_RelatedGrid.AddColumn(ColumnNames.Assign, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.FailsafeIndication, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.ModuleName, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.Rack, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.Slot, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.Type, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.OrderNo, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.FBaseId, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.FSourceAddress, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.FDestAddress, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.StatusIcon, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.State, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.Identification, default(Column));
            m_RelatedGrid.AddColumn(ColumnNames.Confirm, default(Column));
            // A hidden row caption column at level 1 holds the RowHeaderObject appended to each
            // row model.
            AddColumn("_rowheadercolumn_", "RowCaption",
                default, 1);

            // Assign
            var checkBoxForAssignPainter = new CheckBoxCellPainter();
            // Three-state painting lets a parent row show an indeterminate box when only some of
            // its children are checked.
            checkBoxForAssignPainter.ThreeState = true; 
            checkBoxForAssignPainter.CheckBoxAlignment = Alignment.MiddleCenter;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].Painter = checkBoxForAssignPainter;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].Editor = null;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].ReadOnly = false;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].Width = 60;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].AllowResize = false;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].AllowImmediateDragDrop = false;
            m_RelatedGrid.Body.Columns[ColumnNames.Assign].AllowImmediateDragDrop = false;

            // FailsafeIndication
            var nFailsafePainter = new ImageCellPainter
            {
                IndentationIconAlignment = VerticalAlignment.MiddleCenter,
                TextVerticalAlignment = VerticalAlignment.MiddleCenter,
                IconAlignment = Alignment.MiddleCenter,
                ShowLeftArea = true
            };

            m_RelatedGrid.Body.Columns[ColumnNames.FailsafeIndication].Painter = nFailsafePainter;
            m_RelatedGrid.Body.Columns[ColumnNames.FailsafeIndication].IconicColumn = true;
            m_RelatedGrid.Body.Columns[ColumnNames.FailsafeIndication].Width = 21;
            m_RelatedGrid.Body.Columns[ColumnNames.FailsafeIndication].AllowResize = false;
            m_RelatedGrid.Body.Columns[ColumnNames.FailsafeIndication].AllowImmediateDragDrop = false;

            // ModuleName
            var nStringPainter = new StringCellPainter
            {
                TextAlignment = Alignment.MiddleLeft
            };

            m_RelatedGrid.Body.Columns[ColumnNames.ModuleName].Painter = nStringPainter;
            m_RelatedGrid.Body.Columns[ColumnNames.ModuleName].Width = 130;
            m_RelatedGrid.Body.Columns[ColumnNames.ModuleName].AllowResize = true;
            m_RelatedGrid.Body.Columns[ColumnNames.ModuleName].AllowImmediateDragDrop = false;


            // Rack
            m_RelatedGrid.Body.Columns[ColumnNames.Rack].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.Rack].Width = 33;
            m_RelatedGrid.Body.Columns[ColumnNames.Rack].AllowResize = true;


            // Slot
            m_RelatedGrid.Body.Columns[ColumnNames.Slot].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.Slot].Width = 30;
            m_RelatedGrid.Body.Columns[ColumnNames.Slot].AllowResize = true;

            // Type
            m_RelatedGrid.Body.Columns[ColumnNames.Type].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.Type].Width = 100;
            m_RelatedGrid.Body.Columns[ColumnNames.Type].AllowResize = true;

            // OrderNumber
            m_RelatedGrid.Body.Columns[ColumnNames.OrderNo].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.OrderNo].Width = 140;
            m_RelatedGrid.Body.Columns[ColumnNames.OrderNo].AllowResize = true;

            // FBase-ID
            m_RelatedGrid.Body.Columns[ColumnNames.FBaseId].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.FBaseId].Width = 140;
            m_RelatedGrid.Body.Columns[ColumnNames.FBaseId].AllowResize = true;

            // FSourceAddress
            m_RelatedGrid.Body.Columns[ColumnNames.FSourceAddress].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.FSourceAddress].Width = 90;
            m_RelatedGrid.Body.Columns[ColumnNames.FSourceAddress].AllowResize = true;

            // FDestinationAddress
            m_RelatedGrid.Body.Columns[ColumnNames.FDestAddress].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.FDestAddress].Width = 90;
            m_RelatedGrid.Body.Columns[ColumnNames.FDestAddress].AllowResize = true;
            
            // ModuleOnlineStateIcon
            var nOnlineImagePainter = new ImageCellPainter
            {
                ShowLeftArea = true,
                TextVerticalAlignment = VerticalAlignment.Bottom,
                IconAlignment = Alignment.MiddleCenter
            };

            m_RelatedGrid.Body.Columns[ColumnNames.StatusIcon].Painter = nOnlineImagePainter;
            m_RelatedGrid.Body.Columns[ColumnNames.StatusIcon].IconicColumn = true;
            m_RelatedGrid.Body.Columns[ColumnNames.StatusIcon].Width = 18;
            m_RelatedGrid.Body.Columns[ColumnNames.StatusIcon].AllowResize = true;
            m_RelatedGrid.Body.Columns[ColumnNames.StatusIcon].AllowImmediateDragDrop = false;

            // ModuleOnlineStateText
            m_RelatedGrid.Body.Columns[ColumnNames.State].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.State].Width = 90;
            m_RelatedGrid.Body.Columns[ColumnNames.State].AllowResize = true;
            m_RelatedGrid.Body.Columns[ColumnNames.State].AllowImmediateDragDrop = false;

            // ModuleOnlineIdentificationText
            m_RelatedGrid.Body.Columns[ColumnNames.Identification].Painter = new StringCellPainter();
            m_RelatedGrid.Body.Columns[ColumnNames.Identification].Width = 115;
            m_RelatedGrid.Body.Columns[ColumnNames.Identification].AllowResize = true;
            m_RelatedGrid.Body.Columns[ColumnNames.Identification].AllowImmediateDragDrop = false;
            
            // Confirm
            var checkBoxForConfirmPainter = new CheckBoxCellPainter
            {
                ThreeState = true,
                Editable = Editable.No,
                CheckBoxAlignment = Alignment.MiddleCenter
            };

            m_RelatedGrid.Body.Columns[ColumnNames.Confirm].Painter = checkBoxForConfirmPainter;
            m_RelatedGrid.Body.Columns[ColumnNames.Confirm].Editor = null;
            // Confirm is painted read-only and not editable, yet EndEdit still routes Confirm
            // edits to the item toggle.
            m_RelatedGrid.Body.Columns[ColumnNames.Confirm].ReadOnly = true;
            m_RelatedGrid.Body.Columns[ColumnNames.Confirm].Width = 35;
            m_RelatedGrid.Body.Columns[ColumnNames.Confirm].AllowResize = false;
            m_RelatedGrid.Body.Columns[ColumnNames.Confirm].AllowImmediateDragDrop = false;
        }

        /// <summary>
        /// Fill the UI
        /// </summary>
        protected override void AddRows()
        {
            // Selection is cleared after loading because rows in this grid are never meant to
            // appear selected.
            LoadData(AreaDescription.TopRow);
            ((IGridStructure)m_RelatedGrid).Body.SelectionManager.ClearSelection();
        }

        /// <summary>
        /// loads the additional data for the Nodil module
        /// </summary>
        /// <param name="rowIdent"></param>
        private void LoadData(object rowIdent)
        {
            if (m_FailsafeNoDilService == null || CallingModule == null)
            {
                return;
            }

            // Inserts the head row first and replaces rowIdent with it; the online update,
            // checkbox setup and button state below all need that row to exist.
            AddRowToHeadGridItem(ref rowIdent);

            m_AddressGridDataOnlineHandler.UpdateOnlineFieldsForDevice(false, NoDilHeadModule, HeadGridDataItemManager.HeadGridDataItem, false);
            SetAssignCheckboxForHeadmodule();

            HandleSingleModuleSelectionConstraint();

            AdjustIdentificationButton();

            // Families that allow only one module cannot be identified by serial number, so that
            // option is switched off in the dialog.
            if (OnlyOneModuleMayBeSelected)
            {
                DisableIdentificationBySerialNumber();
            }
        }

        private void HandleSingleModuleSelectionConstraint()
        {
            if (OnlyOneModuleMayBeSelected)
            {
                UpdateAssignCheckboxesForSingleSelectionModules();
            }
        }

        /// <summary>
        ///  Adds the content of the headmodule to the gridDataItem
        /// </summary>
        /// <param name="rowIdent"></param>
        private void AddRowToHeadGridItem(ref object rowIdent)
        {
            // The area returned by InsertRow starts with the inserted head item, which is written
            // back to the caller's row identifier.
            IAreaData ad = InsertRow(rowIdent, true, HeadGridDataItemManager.HeadGridDataItem, null);
            rowIdent = ((object[])ad.ContainedArea.RowIdentifiers)[0];
        }
        
        private void SetAssignCheckboxForHeadmodule()
        {
            HeadGridDataItemManager.SetStateOfAssignCheckboxForHeadmodule(IdentifyBySerialNumber);
        }

        /// <summary>
        /// Customizes the UI after column addition
        /// </summary>
        protected override void CustomizeGrid()
        {
            base.CustomizeGrid();
            CustomizeGridLayout();
        }

        /// <summary>
        /// Customize the UI elements that the program offers outside the GridBody area
        /// </summary>
        private void CustomizeGridLayout()
        {
            m_RelatedGrid.BeginUpdate();

            // The hierarchy is displayed in the module name column and rows cannot be selected;
            // checkboxes are the only interaction with the body.
            ContainsHierarchyData = true;
            m_RelatedGrid.AutoFillOut = null;
            m_RelatedGrid.GridViewMode = ViewMode.SynchronousMode;
            m_RelatedGrid.SetDisplayHierarchy(ColumnNames.ModuleName);
            m_RelatedGrid.RowHeader.RowHeaderVisible = false;
            m_RelatedGrid.ColumnHeader.AllowColumnReorder = false;
            m_RelatedGrid.ColumnHeader.AllowColumnResize = true;
            m_RelatedGrid.Body.CollapsableHierarchy = true;
            m_RelatedGrid.Body.SetDisplayHierarchy(ColumnNames.ModuleName);
            m_RelatedGrid.Body.DisplayCategoryExpansionSymbol = true;
            m_RelatedGrid.Body.DisplayContextMenu = false;
            m_RelatedGrid.Body.SelectionManager.SelectionMode = Siemens.Automation.UI.Controls.Grid.SelectionMode.NothingSelectable;
            m_RelatedGrid.Body.SelectionManager.SetSelectionVisible = false;
            m_RelatedGrid.Body.SelectionManager.AllowSelection = false;
            m_RelatedGrid.Body.SelectionManager.AllowSeparateSelection = false;
            m_RelatedGrid.Body.AllowRowHide = false;
            m_RelatedGrid.Body.GridLayout.WholeHorizontalRoom = true;
            m_RelatedGrid.EndUpdate();
        }
        
        /// <summary>
        /// Registers grid events
        /// </summary>
        protected override void RegisterGridEvents()
        {
            base.RegisterGridEvents();
            m_RelatedGrid.Body.ToolTipManager.ToolTipInfoRequest += OnToolTipInfoRequestForGridBody;
            TipInfoProvider.Register(m_RelatedGrid.ColumnHeader.ToolTipManager);

            // register to vertical rebuilded - event
            m_RelatedGrid.Body.VerticallyRebuiltEvent += BodyVerticallyRebuiltEvent;

            // register for checkbox changes
            m_RelatedGrid.Body.EndEdit += GridBodyEdit;
            m_RelatedGrid.Body.ScrollManager.HorizontalScrollBar.ValueChanged += GridScrollEvent;
        }

        /// <summary>
        /// Toolip requested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnToolTipInfoRequestForGridBody(object sender, GridToolTipInfoEventArgs args)
        {
            if (args.Reason == ToolTipReason.AppearRequested)
            {
                var cellIdentifier = args.Cell;
                var modName = cellIdentifier.ColumnIdentifier;
                var item = cellIdentifier.RowIdentifier as IAssignFAddressGridDataItem;               
                // For a column other than status or identification, or a row that is not a grid
                // data item, ToolTipStandardText stays null and no tooltip text is provided.
                if (args.ToolTipText == null)
                {
                    ToolTipInfo ttInfo = new ToolTipInfo();
                    if (ColumnNames.StatusIcon.Equals(modName) || ColumnNames.State.Equals(modName))
                    {
                        ttInfo.ToolTipStandardText = item?.ModuleOnlineStateTooltip;
                    }

                    if (ColumnNames.Identification.Equals(modName))
                    {
                        ttInfo.ToolTipStandardText = item?.ModuleIdentificationTooltip;
                    }

                    args.ToolTipInformation = ttInfo.ToolTipStandardText?.ToString();
                    args.ToolTipText = ttInfo.ToolTipStandardText;
                }
            }
        }

        /// <summary>
        /// After the body is vertically rebuilt, reinstate checkboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BodyVerticallyRebuiltEvent(object sender, EventArgs e)
        {
            // Checkbox cells are reapplied after every vertical rebuild and every horizontal
            // scroll, because the cells drawn may no longer carry the item's checkbox state.
            if (sender == null)
            {
                return;
            }

            UpdateCheckboxesInUiForAllItems(this);
        }

        /// <summary>
        ///  Handles the checkbox changes - toogle toggle basis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridBodyEdit(object sender, EditEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            Grid grid = sender as Grid;
            if (grid == null)
            {
                return;
            }

            // Throws an InvalidCastException if the edited row is not a grid data item.
            IAssignFAddressGridDataItem item = (IAssignFAddressGridDataItem) e.RowIdentifiers;
            if (item == null || e.ColumnIdentifier == null)
            {
                return;
            }

            // if we have clicked Assign checkbox we need to update items in Assign column
            if (e.ColumnIdentifier.Equals(ColumnNames.Assign))
            {
                // An Assign toggle can change other rows, so in single selection mode the
                // constraint is reapplied and every row is repainted; a Confirm toggle repaints
                // only its own row.
                item.ToggleAssignCheckbox();
              
                HandleSingleModuleSelectionConstraint();
                UpdateCheckboxesInUiForAllItems(grid.GridData);
            }

            // if we have clicked Confirm checkbox we need to update each items in Confirm column
            if (e.ColumnIdentifier.Equals(ColumnNames.Confirm))
            {
                item.ToggleConfirmCheckbox();
                UpdateCheckboxesInUiForOneItem(item);
            }

            // After any edit the head row is recalculated from its modules and repainted, then
            // both dialog buttons are updated.
            AdjustHeadmoduleCheckboxes();
            UpdateCheckboxesInUiForOneItem(HeadGridDataItemManager.HeadGridDataItem);
            AdjustAssignButton();
            AdjustIdentificationButton();
            grid.Refresh();
        }

        private void GridScrollEvent(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            var hScrollBar = sender as Siemens.Automation.UI.Controls.HScrollBar;
            if (hScrollBar == null)
            {
                return;
            }
            
            UpdateCheckboxesInUiForAllItems(this);
        }

        /// <summary>
        ///  Gets all the selected Modules by the operator for the corresponding row identifiers arguments 
        /// </summary>
        /// <param name="gridDataItems"></param>
        /// <param name="identifyBySerialNumber"></param>
        public IEnumerable<IFailsafeNoDilModule> GetSelectedFModules(IEnumerable<IAssignFAddressGridDataItem> gridDataItems, bool identifyBySerialNumber)
        {
            List<IFailsafeNoDilModule> selectedFailsafeDevices = new List<IFailsafeNoDilModule>();
            foreach (var item in gridDataItems)
            {
                var fsModule = item.FailsafeNoDilDevice as IFailsafeNoDilModule;
                if (fsModule != null && fsModule.IsFailsafeCapableModule && fsModule.IsIDBCapableModule)
                {
                    // if checked or no visible/enabled box in identify by serial number
                    if (item.AssignCheckboxState == CheckState.Checked && (item.AssignCheckboxEnabled || identifyBySerialNumber))
                    {
                        if (item.AssignCheckboxVisible)
                        {
                            selectedFailsafeDevices.Add(fsModule);
                        }
                    }
                }
            }

            return selectedFailsafeDevices;
        }

        /// <summary>
        ///     Adopt the GridData model to a different identification mode
        /// </summary>
        /// <param name="identifyBySerialNumber"></param>
        public void AdaptUiToChangedIdentificationMode(bool identifyBySerialNumber)
        {
            // Switching to serial number mode checks every visible Assign box; switching back
            // leaves the current states untouched.
            IdentifyBySerialNumber = identifyBySerialNumber;
            // check all visible assign checkboxes when identifying by serial number
            foreach (var item in GetAllGridDataItems().Where(t => t.AssignCheckboxVisible))
            {
                if (identifyBySerialNumber)
                {
                    item.AssignCheckboxState = CheckState.Checked;
                }
            }

            UpdateCheckboxesInUiForAllItems(this);
        }

        /// <summary>
        /// For each parent row, derives its own Assign and Confirm checkbox from its children: the
        /// parent box is shown and enabled when at least one child box is both enabled and visible,
        /// and is unchecked and greyed out otherwise.
        /// </summary>
        public void ReevaluateDeviceCheckboxesAfterConfirm(IEnumerable<IAssignFAddressGridDataItem> parentsToUpdate)
        {
            foreach (IAssignFAddressGridDataItem gridItem in parentsToUpdate)
            {
                bool newConfirmEnabled = gridItem.Children.Any(mod => mod.ConfirmCheckboxEnabled && mod.ConfirmCheckboxVisible);
                bool newAssignVisible = gridItem.Children.Any(mod => mod.AssignCheckboxEnabled && mod.AssignCheckboxVisible);
                // True when a child with a usable Assign box is already checked; in single
                // selection mode this decides whether only that child stays enabled.
                bool singleModuleSelected = gridItem.Children.Any(mod => mod.AssignCheckboxEnabled && mod.AssignCheckboxVisible && mod.AssignCheckboxState == CheckState.Checked);

                // The parent Confirm box is reset to unchecked whenever it stays usable, so a
                // confirmation given before this reevaluation never carries over.
                if (newConfirmEnabled)
                {
                    if (!gridItem.ConfirmCheckboxEnabled)
                    {
                        gridItem.ConfirmCheckboxVisible = true;
                        gridItem.ConfirmCheckboxEnabled = true;
                    }

                    // uncheck checkboxes
                    gridItem.ConfirmCheckboxState = CheckState.Unchecked;
                }
                else
                {
                    if (gridItem.ConfirmCheckboxEnabled)
                    {
                        // we have to uncheck that - menu was not available on visual updated items
                        gridItem.ConfirmCheckboxState = CheckState.Unchecked;

                        // disable it grey
                        gridItem.ConfirmCheckboxEnabled = false;
                    }
                }

                if (newAssignVisible)
                {
                    if (!gridItem.AssignCheckboxEnabled)
                    {
                        gridItem.AssignCheckboxVisible = true;
                        // enable it if multiselect is available
                        gridItem.AssignCheckboxEnabled = !OnlyOneModuleMayBeSelected;
                    }

                    // An already checked parent keeps its state only while a child is checked;
                    // otherwise it is cleared.
                    if (!singleModuleSelected)
                    {
                        gridItem.AssignCheckboxState = CheckState.Unchecked;
                    }
                }
                else
                {
                    if (gridItem.AssignCheckboxEnabled)
                    {
                        // we have to uncheck that - menu was not available on visual updated items
                        gridItem.AssignCheckboxState = CheckState.Unchecked;

                        // disable it grey
                        gridItem.AssignCheckboxEnabled = false;
                    }
                }


                // In single selection mode, once one child is checked every other visible child is
                // disabled, leaving only the checked one editable; with none checked, all visible
                // children are editable again.
                if (OnlyOneModuleMayBeSelected)
                {
                    foreach (var item in gridItem.Children.Where(item => item.AssignCheckboxVisible))
                    {
                        if (singleModuleSelected)
                        {
                            // Example: with three visible children and the second checked, only
                            // the second stays enabled; unchecking it re-enables all three on the
                            // next reevaluation.
                            item.AssignCheckboxEnabled = item.AssignCheckboxState == CheckState.Checked;
                        }
                        else
                        {
                            item.AssignCheckboxEnabled = true;
                        }

                        UpdateCheckboxesInUiForOneItem(item);
                    }
                }

                UpdateCheckboxesInUiForOneItem(gridItem);
            }
        }

        #endregion

        #region Generic Item Selection

        /// <summary>
        /// defines the DNM item selection constraint of the complete page
        /// </summary>
        private void AdjustHeadmoduleCheckboxes()
        {
            // The head row's Confirm box shows None, Some or All of the module Confirm boxes as
            // checked.
            HeadGridDataItemManager.CheckIfAllConfirmCheckBoxesAreChecked(out ItemsSelection itemsSelection);
            SetAssignCheckboxForHeadmodule();
            SetConfirmCheckboxForHeadmodule(itemsSelection);
        }

        private void SetConfirmCheckboxForHeadmodule(ItemsSelection confirmCheckboxCheckedElements)
        {
            HeadGridDataItemManager.SetConfirmCheckboxForHeadmodule(confirmCheckboxCheckedElements);
        }

        private void UpdateAssignCheckboxesForSingleSelectionModules()
        {
            HeadGridDataItemManager.UpdateAssignCheckboxesForSingleSelectionModules();
        }

        #endregion

        #region Tool Functions

        /// <summary>
        /// defines if modules are available for assignment
        /// </summary>
        /// <returns></returns>
        public bool HasModulesToAssign()
        {
            // Assignment needs at least one visible, checked Assign box among the confirmed items
            // with a new assignment.
            return GetGridDataItemsToAssign().Any(griddataItem =>
                griddataItem.AssignCheckboxVisible && CheckState.Checked == griddataItem.AssignCheckboxState);
        }

        public bool HasModulesToIdentify()
        {
            var identificationArea = RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows));
            if (identificationArea?.ContainedArea?.RowIdentifiers == null)
            {
                return false;
            }

            // The head module row is skipped, so a checked head box alone never enables the
            // identification button.
            foreach (var item in ((object[]) (identificationArea.ContainedArea.RowIdentifiers)).Where(IsNoHeadmodule))
            {
                if (((IAssignFAddressGridDataItem) item).AssignCheckboxVisible && CheckState.Checked == ((IAssignFAddressGridDataItem) item).AssignCheckboxState)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsNoHeadmodule(object device)
        {
            // Assumes every row identifier is an IAssignFAddressGridDataItem; any other object
            // throws an InvalidCastException.
            return !(((IAssignFAddressGridDataItem) device).FailsafeNoDilDevice is IFailsafeNoDilHeadModule);
        }

        /// <summary>
        ///  retrieves the IAssignFAddressGridDataItems marked to be assigned
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IAssignFAddressGridDataItem> GetGridDataItemsToAssign()
        {
            IList<IAssignFAddressGridDataItem> returnGridItems = new List<IAssignFAddressGridDataItem>();
            foreach (var item in GetAllGridDataItems())
            {
                if (CheckState.Checked == item.AssignCheckboxState && CheckState.Checked == item.ConfirmCheckboxState)
                {
                    var fsitem = item.FailsafeNoDilDevice as IFailsafeNoDilModule;
                    // child must be capable modules AND addresses must have changed to be reassigned
                    if (fsitem != null && fsitem.IsFailsafeCapableModule && fsitem.AddressAssignmentState == ModuleStatus.NewAssignment)
                    {
                        returnGridItems.Add(item);
                    }
                }
            }

            return returnGridItems;
        }

        /// <summary>
        ///  Retrieves all IAssignFAddressGridDataItems
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IAssignFAddressGridDataItem> GetAllGridDataItems()
        {
            // Returns every row currently held by the view data, including the head row and the
            // children of expanded parents; children of collapsed parents are not rows and so are
            // not included.
            return ((object[])
                    RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows))
                    .ContainedArea.RowIdentifiers).Cast<IAssignFAddressGridDataItem>();
        }
        

        /// <summary>
        ///     Enable or disable identification button according to grid data situation
        /// </summary>
        private void AdjustIdentificationButton()
        {
            if (HasModulesToIdentify())
            {
                AssignFAddressUserDialog.EnableBtnIdentification();
            }
            else
            {
                AssignFAddressUserDialog.DisableBtnIdentification();
            }
        }

        /// <summary>
        ///     Enable or disable assignment button according to grid data situation
        /// </summary>
        private void AdjustAssignButton()
        {
            if (HasModulesToAssign())
            {
                AssignFAddressUserDialog.EnableBtnAssignAddress();
            }
            else
            {
                AssignFAddressUserDialog.DisableBtnAssignAddress();
            }
        }

        private void DisableIdentificationBySerialNumber()
        {
            AssignFAddressUserDialog.DisableAndUncheckRbSerialNumber();
        }

        #endregion

        #region UI updating

        /// <summary>
        /// Cells are looked up by column header text and item; the item writes its own checkbox
        /// state into both cells.
        /// </summary>
        public void UpdateCheckboxesInUiForOneItem(IAssignFAddressGridDataItem item)
        {
            // Assign updating
            Cell assignCellForModule = ((IGridElementAccess) m_RelatedGrid.Body).Cells[ColumnNames.Assign, item];
            item.UpdateAssignCell(assignCellForModule);

            // Confirm updating
            Cell confirmCellForModule = ((IGridElementAccess) m_RelatedGrid.Body).Cells[ColumnNames.Confirm, item];
            item.UpdateConfirmCell(confirmCellForModule);
        }

        /// <summary>
        /// updates the assign and confirm checkboxes of all rows
        /// </summary>
        private void UpdateCheckboxesInUiForAllItems(IViewData viewData)
        {
            // Does nothing when the view data is null or holds no rows.
            IAreaData identificationArea = viewData?.RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows));
            if (identificationArea?.ContainedArea?.RowIdentifiers == null)
            {
                return;
            }

            foreach (var item in (object[]) identificationArea.ContainedArea.RowIdentifiers)
            {
                UpdateCheckboxesInUiForOneItem((IAssignFAddressGridDataItem) item);
            }

            m_RelatedGrid.BaseControl.Refresh();
        }

        /// <summary>
        /// Every item reevaluates its checkboxes for the new PLC under the current identification
        /// mode before the head row and the identification button are updated.
        /// </summary>
        public void UpdateUiAfterPlcChange()
        {
            IAreaData identificationArea =
                RetrieveAreaData(new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows));
            if (identificationArea?.ContainedArea?.RowIdentifiers == null)
            {
                return;
            }

            // The single selection constraint is reapplied after each item update, so every item
            // sees the result of the updates before it.
            foreach (var item in (object[]) identificationArea.ContainedArea.RowIdentifiers)
            {
                IAssignFAddressGridDataItem gridItem = (IAssignFAddressGridDataItem) item;
                gridItem.UpdateItemAfterPlcChange(IdentifyBySerialNumber);
                HandleSingleModuleSelectionConstraint();
                UpdateCheckboxesInUiForOneItem(gridItem);
            }

            AdjustHeadmoduleCheckboxes();
            AdjustIdentificationButton();
            m_RelatedGrid.BaseControl.Refresh();
        }

        #endregion

        #region UpdateModel

        /// <summary>
        ///  Updates the modules according to online devices 
        /// </summary>
        /// <param name="ndModule"></param>
        /// <param name="gditem"></param>
        /// <param name="errorDuringAssignment"></param>
        public void UpdateOnlineFieldsForDevice(IFailsafeNoDilDevice ndModule,
            IAssignFAddressGridDataItem gditem, bool errorDuringAssignment)
        {
            m_AddressGridDataOnlineHandler.UpdateOnlineFieldsForDevice(false, ndModule, gditem,
                errorDuringAssignment);
        }

        #endregion

        #region online handling

        public void SetConnectionDataForDlc(string connType, TargetConnectionInfo targetInfo)
        {
            NoDilHeadModule?.SetOnlineConnectionInfo(connType, targetInfo);
        }

        public void ChangeTargetCpuForConnection(IConfigBase targetCpu)
        {
            NoDilHeadModule.SetOnlineConnectionCpu(targetCpu);
        }

        /// <summary>
        /// Returns false when there is no head module, when the grid holds no rows, or when the
        /// object model throws one of the two caught exceptions; those exceptions are swallowed
        /// here because the user is informed further down.
        /// </summary>
        public bool UpdateOnlineDataAndIdentify(bool identByImSerialNumber, IConfigBase cpu)
        {
            try
            {
                // UpdateOnlineFields
                if (NoDilHeadModule != null)
                {
                    NoDilHeadModule.SetOnlineConnectionCpu(cpu);

                    // a single Update fails if we cannot match all modules
                    IAreaData identificationArea =
                        m_RelatedGrid.Body.GridData?.RetrieveAreaData(
                            new AreaDescription(AreaDescription.AllColumns, AreaDescription.AllRows));

                    // RowIdentifiers holds every visible row, head module included; OfType drops
                    // anything that is not a grid data item before handing the list to the online
                    // handler.
                    object[] allGridItems = (object[]) identificationArea?.ContainedArea.RowIdentifiers;
                    if (allGridItems != null)
                    {
                        return m_AddressGridDataOnlineHandler.UpdateOnlineDataAndIdentify(identByImSerialNumber,
                            allGridItems.OfType<IAssignFAddressGridDataItem>().ToList());
                    }
                }
            }
            catch (FailsafeNoDilBlException)
            {
                // already handled in lower UserAssistance Implementation
                // mainly OM related exceptions
            }
            catch (ArgumentException)
            {
                // already handled in lower UserAssistance Implementation
                // mainly OM related exceptions
            }

            return false;
        }
        
        /// <summary>
        /// Unsubscribes before cancelling so the termination request is handled at most once, even
        /// if the head module raises it again while its operations are cancelled; the dialog is
        /// then told through AutomatedTerminationRequest.
        /// </summary>
        private void TerminationRequested(object sender, EventArgs e)
        {
            NoDilHeadModule.FALTerminationRequest -= TerminationRequested;
            NoDilHeadModule.CancelFALOperations();
            AutomatedTerminationRequest?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unsubscribes on the first notification, so the invalid serial number message is
        /// forwarded at most once for the lifetime of this grid data.
        /// </summary>
        private void SerialNumberInvalid(object sender, EventArgs e)
        {
            NoDilHeadModule.SerialNumberInvalidMessage -= SerialNumberInvalid;
            SerialNumberInvalidMessageInfo?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        /// <summary>
        /// Dispose(true) already calls base.Dispose(bool); base.Dispose() is then called as well,
        /// and m_IsDisposed keeps this class's own cleanup from running twice.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            base.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    if (m_RelatedGrid?.Body != null)
                    {
                        m_RelatedGrid.Body.VerticallyRebuiltEvent -= BodyVerticallyRebuiltEvent;
                        m_RelatedGrid.Body.EndEdit -= GridBodyEdit;
                        m_RelatedGrid.Body.ToolTipManager.ToolTipInfoRequest -= OnToolTipInfoRequestForGridBody;
                        m_RelatedGrid.Body.ScrollManager.HorizontalScrollBar.ValueChanged -= GridScrollEvent;
                        if (m_RelatedGrid.ColumnHeader != null && m_RelatedGrid.ColumnHeader.ToolTipManager != null)
                        {
                            TipInfoProvider.Unregister(m_RelatedGrid.ColumnHeader.ToolTipManager);
                        }
                    }

                    // Disposes the head module object model and the checkbox handler created in
                    // the constructor, and drops the online handler; none of them is used after
                    // this point.
                    m_FailsafeNoDilService?.DisposeObjectModel(NoDilHeadModule);
                    HeadGridDataItemManager?.Dispose();
                    m_AddressGridDataOnlineHandler = null;

                    // Only the bitmaps and icons that are keys are disposed. The checkbox state
                    // table is not cleared here.
                    foreach (var image in m_StateImages.Keys.OfType<IDisposable>())
                    {
                        image.Dispose();
                    }

                    m_StateImages.Clear();

                    foreach (var image in m_FailsafeImages.Keys.OfType<IDisposable>())
                    {
                        image.Dispose();
                    }

                    m_FailsafeImages.Clear();
                }

                m_IsDisposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
