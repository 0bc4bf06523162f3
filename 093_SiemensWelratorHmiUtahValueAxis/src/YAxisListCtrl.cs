using System;
using System.ComponentModel;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode;
using ResourceManager = System.Resources.ResourceManager;

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    /// <summary>
    /// Summary description for YAxisListCtrl.
    /// </summary>
    public class YAxisListCtrl : TemplateUIEditorControl, ICommandTarget
    {
        #region Constants

        private const string AdapterId = "C40B3498-9E8F-4C25-8DCC-0B14AE4D76F3";

        #endregion

        #region Private fields

        private readonly bool betterAxisHandling;

        // Resource managers for grid contents
        private readonly ResourceManager viewResourceManager;
        private readonly ResourceManager axisResourceManager;

        private Grid grid;                              // Grid for y valueaxis
        private IList selValue;                         // Currently selected value
        private bool runEvent;                          // To prevent circular event call

        private ITypeDescriptorContext typeDesc;     		// Context to get service for Transaction ( redo/undo )

        private SelectEventHandler selectedEventHandler = null;	// Event handler on select event

        private int oldCount = -1;                      // value used for check value changed
        private bool startFlag = true;                  // value used for start flag

        private IManagerHost managerHost;               // Manager host to receive access ito the HMI object managers
        private IHmiObjectManagerEvents axisEventManager;	// Event handler for IHmiObjectManagerEvents interface
        private IHmiObjects axisManager;                // Access to axis manager
        private bool enabledInputRow = true;            // default input row is ine in the grid

        private IHmiDeviceProxy currentDevice;
        private int maxNumOfYAxes = 6;
        private YAxisListViewData viewData;
        private UtahGridAdapter gridAdapter;
        private HmiObjectHandle parentScreen = HmiObjectHandle.Empty;
        private IHmiObject parentScreenItem = null;
        private IEventManager eventManager = null;

        #endregion

        #region Constructor

        public YAxisListCtrl( bool betterAxisHandling )
        {
            this.betterAxisHandling = betterAxisHandling;
            Type controlType = GetType();
            viewResourceManager = new ResourceManager(controlType.FullName, controlType.Assembly);
            axisResourceManager = new ResourceManager(typeof (HmiYValueAxis).FullName, typeof (HmiYValueAxis).Assembly);
            InitializeComponent();
        }
        #endregion

        private IGrid GridBody
        {
            get
            {
                if (grid != null)
                    return grid.Bodies[0];
                return null;
            }
        }

        private int MaxNumOfYAxes
        {
            get
            {
                // The limit is read again whenever the device proxy instance differs from the
                // cached one, or when the cache holds -1. Until a device value is found, 6
                // applies.
                if (!ReferenceEquals(currentDevice, DeviceProxy) || maxNumOfYAxes == -1)
                {
                    maxNumOfYAxes = 6; // internal default
                    currentDevice = DeviceProxy;
                    if(currentDevice != null)
                    {
                        IDeviceProxyService deviceProxyService = context.GetService(typeof (IDeviceProxyService)) as IDeviceProxyService;
                        if (deviceProxyService != null)
                        {
                            // GetDeviceProxyType retrieves static members only, so we cannot 
                            // directly pass a typed device proxy object. Instead we have to pass the type
                            Type deviceProxyType = deviceProxyService.GetDeviceProxyType(TypeResolver.YValueAxis, currentDevice.GetType());
                            // If there is no device, no proxy service, no proxy type or no int
                            // property, the internal default of 6 stays in effect.
                            if (deviceProxyType != null)
                            {

                                // read the max number
                                PropertyInfo numPropertyInfo = deviceProxyType.
                                                               GetProperty("MaxNrOfYAxes");
                                // "MaxNrOfYAxes" is read as a static property, so the target is
                                // null. If the property is absent, numValue stays null.
                                object numValue = numPropertyInfo?.GetValue(null, null);
                                // A value of any type other than int is ignored, so the default of
                                // 6 remains.
                                if (numValue is int)
                                {
                                    int i = (int)numValue;
                                    maxNumOfYAxes = i;                                    
                                }                
                            }
                        }
                    }
                }

                return maxNumOfYAxes;
            }
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Events are unsubscribed first, so no handler runs against objects that are being
            // disposed.
            if (disposing)
            {
                // first deregister all event, so we can't have anny further incomming events
                // deregister the culture changed event from the manager
                if (eventManager != null)
                {
                    IEvent changedEvent = eventManager["CultureChanged"];
                    if (changedEvent != null)
                    {
                        changedEvent.Targets -= new HmiObjectEventHandler(OnCultureChanged);
                    }
                    eventManager = null;
                }

                // remove the object changed event from axismanager
                if (axisEventManager != null)
                {
                    axisEventManager.ObjectCreatedEvent -= new HmiObjectEventHandler(OnObjectCreated);
                    axisEventManager.ObjectChangedEvent -= new ObjectChangedEventHandler(OnObjectChanged);
                    axisEventManager.ObjectDeletedEvent -= new HmiObjectEventHandler(OnObjectDeleted);
                    axisEventManager.ObjectRenamedEvent -= new ObjectRenamedEventHandler(OnObjectRenamed);
                    axisEventManager = null;
                }

                DisposeGridAdapter();

               if (viewData != null)
               {
                    viewData.Dispose();
                    viewData = null;
               }
               
                if (grid != null)
                {
                    // The grid handlers are detached before the grid is disposed, while GridBody
                    // can still be reached.
                    GridBody.VerticallyRebuiltEvent -= OnGridVerticallyRebuild;
                    GridBody.BaseControl.MouseDown -= OnGridMouseDown;

                    if (selectedEventHandler != null)
                    {
                        GridBody.SelectEvent -= selectedEventHandler;
                        selectedEventHandler = null;
                    }

                    grid.Dispose();
                    grid = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Value
        /// <summary>
        /// Gets/Sets the value of the control.
        /// </summary>
        public override object Value
        {
            get
            {
                return selValue;
            }
            set
            {
                // A null or non-IList value becomes an empty handle list, so selValue is never
                // null after this setter.
                selValue = value as IList ?? new HmiObjectHandleList();
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Initializes the user control. Called when the form is opened.
        /// </summary>
        /// <param name="typeContext">Framework context for forecolor.editor</param>
        /// <param name="context">Native context.</param>
        /// <param name="value">Native value. </param>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            // startFlag must be set before base.Start and cleared on every normal exit. Otherwise
            // RaiseEvent stays suppressed, or fires during setup.
            startFlag = true;
            base.Start(typeContext, context, value);

            typeDesc = typeContext;
            Value = value;

            // if we jave no change in the value or value changed to EMPTY
            // then we do nothing
            // return because there was only a refresh call without value, eg. when the userinterface layouter is active
            if (!HasValueChanged(selValue))
            {
                startFlag = false;
                return;
            }

            // register the culture changed event from the manager
            if (eventManager == null && context != null && context.Parent != null)
            {
                var _context = context.Parent;
                eventManager = _context.GetService(typeof (IEventManager)) as IEventManager;

                if (eventManager != null)
                    eventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
            }

            if (selectedEventHandler == null)
            {
                selectedEventHandler = new SelectEventHandler(OnGridSelection);

                if(null != grid)
                    GridBody.SelectEvent += selectedEventHandler;
            }

            // register the object changed event from the axismanager
            // Geting of the yaxis manager
            if (axisEventManager == null)
            {
                axisEventManager = ManagerHost?[typeof(HmiYValueAxis)] as IHmiObjectManagerEvents;

                if (axisEventManager == null)
                    return;

                axisEventManager.ObjectCreatedEvent += new HmiObjectEventHandler(OnObjectCreated);
                axisEventManager.ObjectChangedEvent += new ObjectChangedEventHandler(OnObjectChanged);
                axisEventManager.ObjectDeletedEvent += new HmiObjectEventHandler(OnObjectDeleted);
                axisEventManager.ObjectRenamedEvent += new ObjectRenamedEventHandler(OnObjectRenamed);
            }

            if (viewData == null)
            {
                // Initialize the control
                DoInitializeComponent();

                // Initialize the grid
                DoInitializeViewData();

                DoGridSetup(false);

                // Start grid operation (get the data).
                DoOperation();
            }
            else if(this.typeContext != null)
            {
                // Check whether it's necessary to set the data source for grid (grid is displayed first time).
                ParentScreen = GetParentHandle(this.typeContext);

                // This runs only when the editor has moved to another screen. The adapter and the
                // view data must then point to the new parent.
                if (!ParentScreen.Equals(viewData.Parent))
                {
                    // If we already have an gridAdapter then dispose it before setting the new one.
                    if (null != gridAdapter)
                    {
                        // The old adapter gets the new parent before disposal. Only the adapter is
                        // then rebuilt, because the layout and events of the grid are already set
                        // up.
                        gridAdapter.Parent = ParentScreen;
                        DisposeGridAdapter();
                        DoGridSetup(true);
                    }
                    viewData.Parent = ParentScreen;
                    if(this.grid?.Bodies[0] != null)
                    {
                        // Rebuilding is required so the rows show the new screen's axes instead of
                        // the cached cells.
                        grid.Bodies[0].Rebuild();
                    }
                }
            }
            startFlag = false;

        }
        #endregion

        #region Grid
        /// <summary>
        /// Initialize and configuration of grid component.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // grid
            // 
            grid = new Grid {AllowSelection = true};
            grid.AutoScroll = true;
            grid.BorderColor = Color.FromArgb(((int) (((byte) (211)))), ((int) (((byte) (211)))), ((int) (((byte) (211)))));
            grid.BorderWidth = 1;
            grid.CollapsableHierarchy = true;
            grid.ColumnWidth = 50;
            grid.DefaultInputRow = false;
            grid.DisplayCategoryExpansionSymbol = true;
            grid.Dock = DockStyle.Fill;
            grid.MarginColor = Color.FromArgb(((int) (((byte) (247)))), ((int) (((byte) (243)))), ((int) (((byte) (233)))));
            grid.MarginColorFollowsNeighbor = false;
            grid.MarginGrid = true;
            grid.Name = "grid";
            grid.RightMouseButtonSelect = true;
            grid.RowHeight = 20;
            grid.ScrollerThickness = 16;
            grid.SelectionInProgressColor = Color.FromArgb(((int) (((byte) (100)))), ((int) (((byte) (0)))), ((int) (((byte) (0)))), ((int) (((byte) (255)))));
            grid.SelectionMode = SelectionMode.Block;
            grid.StockLayout = StockLayout.Layout2;
            // 
            // YAxisListCtrl
            // 
            Controls.Add(grid);
            Name = "YAxisListCtrl";
            ResumeLayout(false);

        }

        private void DoInitializeComponent()
        {
            if (grid == null) return;

            // 
            // YAxisListCtrl
            // 
            SuspendLayout();
            Controls.Remove(grid.BaseControl);
            Controls.Add(grid.BaseControl);
            ResumeLayout(false);
        }

        /// <summary>
        /// Initializes the grid view data.
        /// </summary>
        private void DoInitializeViewData()
        {
            IHmiObjectHandleList axisList = GetViewDataAxisList();
            viewData = new YAxisListViewData(AxisManager, ParentScreen, GetDefaultColumns(), axisList, MaxNumOfYAxes, typeDesc);

            if (grid != null)
                GridBody.GridData = viewData;
        }

        /// <summary>
        /// Set up grid component.
        /// </summary>
        private void DoGridSetup(bool onlyGridAdapter)
        {
            if (grid == null) return;

            if(!onlyGridAdapter && grid != null)
            {
                // layout setting
                GridBody.BackColor = Color.White;
                GridBody.DefaultInputRow = true;
                grid.ColumnHeaders[0].NumberOfRows = 1;
                grid.RowHeaders[0].Columns[0].Width = 10;

                // Event registration
                GridBody.VerticallyRebuiltEvent += OnGridVerticallyRebuild;
                GridBody.BaseControl.MouseDown += OnGridMouseDown;
            }
            
            // grid element / UtahGridAdapter setup
            if (viewData != null)
            {
                ColumnDescription[] colDescArray = new ColumnDescription[viewData.Columns.Count];

                for (int i = 0; i < viewData.Columns.Count; i++)
                {
                    HmiObjectColumn hmiObjectColumn = viewData.Columns[viewData.ColumnIdentifiers[i]] as HmiObjectColumn;
                    ColumnDescription colDesc = new ColumnDescription(hmiObjectColumn.ColumnIdentifier, hmiObjectColumn.Width, false, hmiObjectColumn.Hidden);

                    // Setup editor, if required
                    switch (hmiObjectColumn.ColumnIdentifier)
                    {
                        case nameof(HmiYValueAxis.ShowAxisScale):
                        case nameof(HmiYValueAxis.ShowAxisLabel):
                        case nameof(HmiYValueAxis.ShowAxisGridline):
                        case nameof(HmiYValueAxis.ShowAxisHlpLine):
                            // Checkbox columns get no in-place editor. They are drawn by the
                            // painter and toggled in OnGridMouseDown, so each toggle becomes its
                            // own undo step.
                            colDesc.CellEditor = null;
                            colDesc.CellPainter = new CheckBoxCellPainter();
                            break;
                    }

                    colDescArray[i] = colDesc;
                }
                InitGridAdapter(colDescArray);
            }
            // The first column stays locked, so the axis name remains visible when scrolling
            // horizontally.
            grid.Bodies[0].Columns[0].Lock = true;
        }

        private void InitGridAdapter(ColumnDescription[] colDescArray)
        {
            // Each adapter holds context menus and event subscriptions. DisposeGridAdapter must
            // run before this is called again.
            gridAdapter = new UtahGridAdapter(context, colDescArray, AdapterId, null, true);

            if (null == gridAdapter)
                return;

            gridAdapter.ColumnHiding = true;
            gridAdapter.Sortable = false;
            gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.PreservedMenu;
            gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.PreservedMenu;
            gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.PreservedMenu;
            gridAdapter.ContextMenuActivateEvent += OnGridContextMenuActivate;
            gridAdapter.Persistency = true;

            ITransactionHost transactionHost
                = typeContext?.GetService(typeof (ITransactionHost)) as ITransactionHost;

            gridAdapter.Setup(grid, AxisManager, viewResourceManager, ParentScreen, transactionHost);

            // replace UtahGridAdapter's CopyPasteSupport instance by YAxisInPlaceCommandSupport
            CopyPasteDragDropSupport origSupport = gridAdapter.ReproductionSupport;
            if (null != origSupport)
                gridAdapter.ReproductionSupport = new YAxisInPlaceCommandSupport("SortIndex", origSupport);
        }


        private void DoOperation()
        {
            grid?.DoOperation();
        }

        private void DisposeGridAdapter()
        {
            if(null != gridAdapter)
            {
                gridAdapter.ContextMenuActivateEvent -= new UtahGridAdapter.ContextMenuActivateEventHandler(OnGridContextMenuActivate);
                gridAdapter.Dispose();
                gridAdapter = null;
            }
        }

        /// <summary>
        /// Gets the default grid column settings for the y axis dialog.
        /// </summary>
        private HmiObjectColumn[] GetDefaultColumns()
        {
            return new HmiObjectColumn[]
            {
                new HmiObjectColumn ("Name", "Name", null, null, 120),
                new HmiObjectColumn ("AxisSide", "AxisSide", null, null, 90),
                new HmiObjectColumn ("AxisStart", "AxisStart", null, null, 90),
                new HmiObjectColumn ("AxisEnd", "AxisEnd", null, null, 90),
                new HmiObjectColumn ("AxisTickInterval", "AxisTickInterval", null, null, 90),
                new HmiObjectColumn ("ShowAxisScale", "ShowAxisScale", null, null, 100),
                new HmiObjectColumn ("ShowAxisLabel", "ShowAxisLabel", null, null, 100),
                new HmiObjectColumn ("ShowAxisGridline", "ShowAxisGridline", null, null, 120),
                new HmiObjectColumn ("AxisHlpLine", "AxisHlpLine", null, null, 100),
                new HmiObjectColumn ("ShowAxisHlpLine", "ShowAxisHlpLine", null, null, 120),
                new HmiObjectColumn ("AxisScaleColor", "AxisScaleColor", null, null, 100),
            };
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Culture changed event handler. Is called when the culture changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            // Cached resource sets are dropped, so the next lookup reads strings for the new
            // culture.
            viewResourceManager.ReleaseAllResources();
            axisResourceManager.ReleaseAllResources();
        }

        /// <summary>
        /// Axis object changed event handler. Called whenever an object of type YValueAxis is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            if (args == null) return;

            switch(args.PropertyName)
            {
                case nameof(HmiYValueAxis.ShowAxisScale):
                case nameof(HmiYValueAxis.ShowAxisLabel):
                case nameof(HmiYValueAxis.ShowAxisHlpLine):
                case nameof(HmiYValueAxis.ShowAxisGridline):
                    // A checkbox change can also come from undo, redo or another editor. The locks
                    // of all rows are therefore recomputed, not just those of the clicked row.
                    ApplyAllDependentCellStates();
                    if(GridBody?.BaseControl != null)
                        GridBody.BaseControl.Invalidate();
                    RaiseEvent();
                    break;
                case nameof(HmiYValueAxis.AxisTickInterval):
                case nameof(HmiYValueAxis.Name):
                case nameof(HmiYValueAxis.AxisSide):
                case nameof(HmiYValueAxis.AxisStart):
                case nameof(HmiYValueAxis.AxisEnd):
                case nameof(HmiYValueAxis.AxisScaleColor):
                    RebuildGrid();
                    // Among these properties, only AxisSide changes the value. GetAxisList keeps
                    // only left and right axes, so the side decides membership.
                    if(args.PropertyName == nameof(HmiYValueAxis.AxisSide))
                        RaiseEvent();
                    return;
                default:
                    RaiseEvent();
                    return;
            }
        }

        /// <summary>
        /// Axis object renamed event handler. Called whenever an object of type YValueAxis is renamed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs args)
        {
            RaiseEvent();
        }

        /// <summary>
        /// Axis object deleted event handler. Called whenever an object of type YValueAxis is deleted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnObjectDeleted(object sender, HmiObjectEventArgs args)
        {
            // The number of rows (number of visible axis) has to be fixed.
            if (null != grid && null != viewData)
            {
                // Set cell content to the first valid object in the current viewdata list.
                // Note that this prevents grid from having invalid cell contents when 
                // focus-cell is right to where the add-row had being displayed ("add-row" got invisible)

                // Remove the current object if there wasn't a NULL object.
                if (null != args && !args.Handle.IsEmpty)
                {
                    // The handle is removed from the view data before its cells are cleared. The
                    // rebuilt rows then no longer include the deleted axis.
                    viewData.Axes?.Remove(args.Handle);
                }

                viewData.ClearCells();
                GridBody.Rebuild();
            }
            RaiseEvent();
        }
        
        /// <summary>
        /// Axis object created event handler. Called whenever an object of type YValueAxis is created.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnObjectCreated(object sender, HmiObjectEventArgs args)
        {
            // The grid is rebuilt for every created axis. The value changes only for axes created
            // under this editor's screen.
            RebuildGrid();
            IHmiObject createdObject = args?.Object;
            if (null == createdObject) return;

            // Check if object was created in our parent-screen. Note that the
            // 'Parent' is related to the object's hierarchy (which is different
            // from member 'ParentScreen')
            HmiObjectHandle objectParent = createdObject.Parent;
            if (parentScreenItem != null && 
                    parentScreenItem.Handle == objectParent)
            {
                RaiseEvent();
            }
        }

        #region Grid - Event Handler
        /// <summary>
        /// Called on grid selection changed. Calls UIFreezeHandler.UpdateUI.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnGridSelection(object sender, SelectEventArgs args)
        {
            UIFreezeHandler.UpdateUI();
        }

        /// <summary>
        /// Called on grid vertically rebuild, to check which additional rows can be created.
        /// Disables the default input row if no more rows are allowed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnGridVerticallyRebuild(object sender, EventArgs args)
        {
            if (GridBody == null) return;

            bool mayCreate = CanCreateNewObjects;

            // DefaultInputRow is touched only on a real transition, tracked by enabledInputRow, so
            // repeated rebuilds do not reset the grid needlessly.
            if (!mayCreate && enabledInputRow)
            {
                enabledInputRow = false;
                GridBody.DefaultInputRow = false;
            }
            else if (mayCreate && !enabledInputRow)
            {
                enabledInputRow = true;
                GridBody.DefaultInputRow = true;
            }

            // A vertical rebuild recreates the cells and drops their read-only flags, so the flags
            // are applied again here.
            ApplyAllDependentCellStates();
        }

        /// <summary>
        /// Called on context menu activate. Disables several menu items if no more yaxis are allowed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnGridContextMenuActivate(object sender, UtahGridAdapter.ContextMenuActivateEventArgs args)
        {
            if (!CanCreateNewObjects)
            {
                enabledInputRow = false;

                IContextMenuResource contextMenuResource = sender as IContextMenuResource;
                // Only the row header and body menus offer creation. The column header menu is
                // left unchanged.
                if (contextMenuResource == gridAdapter.RowHeaderContextMenu
                    || contextMenuResource == gridAdapter.BodyContextMenu)
                {                    
                    int itemCounter = 0;
                    foreach (MenuItemX menuItem in contextMenuResource.ListOfItems)
                    {
                        switch (menuItem.CommandID)
                        {
                            case "Project.AddInstance":
                            case "Edit.Paste":
                            case "Edit.Copy":
                                menuItem.Enabled = false;
                                break;
                            default:
                                break;
                        }
                        itemCounter++;
                    }
                }
            }
        }

        /// <summary>
        /// Called on mouse down inside the grid.
        /// Determines if the cell was a checkbox, and toggles it.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        private void OnGridMouseDown(object sender, MouseEventArgs args)
        {
            bool newChkState;

            if (null == grid || args.Button != MouseButtons.Left)
                return;

            Cell selectedCell = GridBody.HitTest( new Point(args.X, args.Y));

            if (null == selectedCell || null == selectedCell.CellData)
            {
                return;
            }

            // Read-only cells are never toggled. This is what keeps dependent options locked while
            // their parent option is off.
            if ((selectedCell.CellData.CellRestriction & CellDescription.CellRestrictions.RestrictionReadOnly) != 0)
            {
                return;
            }

            //which is this checkbox member
            switch (selectedCell.AssociatedColumn.Identifier)
            {
                
                case nameof(HmiYValueAxis.ShowAxisScale):
                    // If the cell holds no bool, nothing is written and the dependent states stay
                    // as they are.
                    if(!TryToggleCheckBoxCellValue(selectedCell, out newChkState))
                        break;
                    // disable the corresponded labels and grids if they are unchecked
                    SetScaleDependentCellReadOnly(selectedCell, !newChkState);
                    // The states are re-derived from the stored cell values after the write. This
                    // keeps them consistent even if the write did not take the new value.
                    ApplyDependentCellStates(selectedCell?.AssociatedRow?.Identifier);
                    GridBody.BaseControl.Invalidate();
                    break;
                case nameof(HmiYValueAxis.ShowAxisLabel):
                case nameof(HmiYValueAxis.ShowAxisGridline):
                case nameof(HmiYValueAxis.ShowAxisHlpLine):
                    if(!TryToggleCheckBoxCellValue(selectedCell, out newChkState))
                        break;
                    // Only ShowAxisHlpLine has a dependent cell, AxisHlpLine. Label and gridline
                    // have none.
                    if (selectedCell.AssociatedColumn.Identifier == nameof(HmiYValueAxis.ShowAxisHlpLine))
                        SetHelpLineDependentCellReadOnly(selectedCell, !newChkState);
                    ApplyDependentCellStates(selectedCell?.AssociatedRow?.Identifier);
                    GridBody.BaseControl.Invalidate();
                    break;
            }
        }

        private bool TryToggleCheckBoxCellValue(Cell selectedCell, out bool newState)
        {
            newState = false;
            bool currentIsChecked;
            object currentValue = selectedCell?.CellData?.Content.ReadAttribute();
            if (currentValue is bool)
            {
                currentIsChecked = (bool) currentValue;
            }
            else
            {
                return false;
            }

            // get the display names from the resources
            string columnId = selectedCell.AssociatedColumn?.Identifier;
            string displayName = GetAxisPropertyDisplayName(columnId);
            // The undo/redo entry is named after the action being performed. A checked cell gives
            // "DeselectCheckBox" and an unchecked one gives "SelectCheckBox".
            MultiLanguageString undoRedoName = new MultiLanguageString(
                currentIsChecked
                    ? "DeselectCheckBox"
                    : "SelectCheckBox",
                typeof(YAxisListCtrl),
                displayName
            );

            ITransactionHost transactionHost                        // Service for transaction (undo/redo)
                = typeDesc?.GetService(typeof(ITransactionHost)) as ITransactionHost;
            using (UtahTransaction uraTransaction                    // Undo/Redo transaction
                = UtahTransaction.CreateTransaction(undoRedoName, transactionHost))
            {
                // The write happens inside the transaction so it can be undone as a single step.
                newState = !currentIsChecked;
                selectedCell.CellData.Content.WriteAttribute(newState);
                UtahTransaction.FinishUtahTransaction(uraTransaction, true);
            }

            return true;
        }

        private string GetAxisPropertyDisplayName(string columnIdentifier)
        {
            if (string.IsNullOrEmpty(columnIdentifier))
            {
                return string.Empty;
            }

            // The key is the column name with "_Name" appended, for example "ShowAxisScale_Name".
            // A missing or empty resource falls back to the column identifier.
            string resourceKey = columnIdentifier + "_Name";
            string displayName = axisResourceManager.GetString(resourceKey);

            return !string.IsNullOrEmpty(displayName)
                ? displayName
                : columnIdentifier;
        }

        private void SetScaleDependentCellReadOnly(Cell scaleCell, bool readOnly)
        {
            if (null == GridBody || null == scaleCell?.AssociatedRow)
                return;
            object rowIndex = scaleCell.AssociatedRow.Identifier;
            SetCellReadOnly(rowIndex, nameof(HmiYValueAxis.ShowAxisLabel), readOnly);
            SetCellReadOnly(rowIndex, nameof(HmiYValueAxis.ShowAxisGridline), readOnly);
        }

        private void SetHelpLineDependentCellReadOnly(Cell helpLineCell, bool readOnly)
        {
            if (null == GridBody || null == helpLineCell?.AssociatedRow)
                return;
            SetCellReadOnly(helpLineCell.AssociatedRow.Identifier, nameof(HmiYValueAxis.AxisHlpLine), readOnly);
        }

        private void SetCellReadOnly(object rowIdentifier, string columnIdentifier, bool readOnly)
        {
            Cell cell = GridBody.Cells[columnIdentifier, rowIdentifier];
            if (null == cell?.CellData)
                return;
            if (readOnly)
            {
                cell.CellData.CellRestriction |= CellDescription.CellRestrictions.RestrictionReadOnly;
            }
            else
            {
                cell.CellData.CellRestriction &= ~CellDescription.CellRestrictions.RestrictionReadOnly;
            }
        }

        private void ApplyAllDependentCellStates()
        {
            if (null == GridBody || null == viewData)
                return;
            // The dependent states are derived again for every row because cell restrictions are
            // lost when the grid rebuilds its cells.
            for (int rowIndex = 0; rowIndex < viewData.GetRowCount(); rowIndex++)
            {
                object rowIdentifier =  viewData.RowFromIndex(rowIndex);
                if (null != rowIdentifier)
                {
                    ApplyDependentCellStates(rowIdentifier);
                }
            }
        }

        private void ApplyDependentCellStates(object rowIdentifier)
        {
            if (null == GridBody || null == rowIdentifier)
                return;

            // A missing or non-bool parent value leaves the dependent cells' read-only state
            // unchanged.
            bool? showAxisScale = GetBooleanCellValue(rowIdentifier, nameof(HmiYValueAxis.ShowAxisScale));
            if (showAxisScale.HasValue)
            {
                SetCellReadOnly(rowIdentifier, nameof(HmiYValueAxis.ShowAxisLabel), !showAxisScale.Value);
                SetCellReadOnly(rowIdentifier, nameof(HmiYValueAxis.ShowAxisGridline), !showAxisScale.Value);
            }

            bool? showAxisHlpLine = GetBooleanCellValue(rowIdentifier, nameof(HmiYValueAxis.ShowAxisHlpLine));
            if (showAxisHlpLine.HasValue)
            {
                SetCellReadOnly(rowIdentifier, nameof(HmiYValueAxis.AxisHlpLine), !showAxisHlpLine.Value);
            }
        }

        private bool? GetBooleanCellValue(object rowIdentifier, string columnIdentifier)
        {
            object value = GridBody.Cells[columnIdentifier, rowIdentifier]?.CellData?.Content.ReadAttribute();
            if (value is bool)
            {
                bool boolValue = (bool) value;
                return boolValue;
            }

            return null;
        }
        #endregion

        private void RebuildGrid()  // apply/prepare the data for the grid
        {
            if (null != grid && null != viewData)
            {
                viewData.ClearCells();
                GridBody.Rebuild();
            }
        }

        /// <summary>
        /// Sets the Value and raises the value changed event.
        /// </summary>
        private void RaiseEvent()
        {
            // This is a re-entrancy guard. Setting Value or raising the change event can trigger
            // handlers that would call back in here.
            if(runEvent) return;
            runEvent = true;            // to be on the save side
            // While Start is running, startFlag is true. Object events fired during setup then
            // update neither Value nor listeners.
            if (!startFlag)
            {
                Value = GetCurrentAxisList();
                RaiseValueChangedEvent(this, EventArgs.Empty);
            }
            runEvent = false;
        }

        /// <summary>
        /// Tests, if the Valuelist is changed.
        /// </summary>
        /// <param name="valueList">Current value from the HmiObjectChannelProperty.</param>
        private bool HasValueChanged(IList valueList)
        {
            // First test, the first connection with a MyList-Property
            if (oldCount == -1 || valueList == null)
            {
                // A null list is remembered as count 0, so a later empty list compares as
                // unchanged in length.
                oldCount = valueList != null ? valueList.Count : 0;
                return true;
            }

            // Test the lenght
            if (valueList.Count != oldCount)
            {
                oldCount = valueList.Count;
                return true;
            }
            
            // With the flag set, equal counts are not enough. The handles must also match element
            // by element and in the same order.
            if (betterAxisHandling)
            {
                if (viewData?.Axes != null
                    && !AreSameHandleLists(valueList, viewData.Axes))
                {
                    oldCount = valueList.Count;
                    return true;
                }
            }

            // A different parent screen counts as a change even if the list is identical. The
            // editor may be reused for another screen.
            if (viewData != null && viewData.Parent.Id != GetParentHandle(typeContext).Id)
            {
                return true;
            }

            // Value not changed - return false.
            return false;
        }


        private IList GetCurrentAxisList()
        {
            if( betterAxisHandling )
            {
                // The view data's own axis list comes first because it reflects edits made in the
                // grid. The bound value and the loaded list are fallbacks.
                if (viewData?.Axes != null)
                    return viewData.Axes;
                IHmiObjectHandleList serialized = TryGetBoundAxisList();
                if(serialized != null)
                    return serialized;
            }

            // if it wans't possible to get the proper thing at least, ...
            return GetAxisList();
        }

        /// <summary>
        /// Extracts the bound handle property as IHmiObjectHandleList, if possible.
        /// </summary>
        /// <returns>IHmiObjectHandleList or null, if the property is not bound. </returns>
        private IHmiObjectHandleList GetViewDataAxisList()
        {
            // Without betterAxisHandling, the view data gets no preset axis list. With it, the
            // bound value is preferred and the loaded list is the fallback.
            return !betterAxisHandling
                ? null
                : TryGetBoundAxisList() ?? GetAxisList() as IHmiObjectHandleList;
        }
       
        /// <summary>
        /// Extracts the bound handle property as IHmiObjectHandleList, if possible.
        /// </summary>
        /// <returns>IHmiObjectHandleList or null, IHmiObjectHandleList null, if the property is not bound. </returns>
        private IHmiObjectHandleList TryGetBoundAxisList()
        {
            IHmiObjectHandleList serialized = selValue as IHmiObjectHandleList;
            if(serialized != null)
            {
                return serialized;
            }
            else if (selValue != null)
            {
                HmiObjectHandleList converted = new HmiObjectHandleList();
                foreach (object item in selValue)
                {
                    if (item is HmiObjectHandle)
                    {
                        HmiObjectHandle handle = (HmiObjectHandle)item;
                        if (!handle.IsEmpty)
                        {
                            converted.Add(handle);
                        }
                    }
                }

                // A non-empty value with no usable handles returns null, so callers fall back to
                // other sources. An empty value yields an empty list.
                if (converted.Count <= 0 && selValue.Count != 0)
                {
                    return null;
                }
                return converted;
            }
            return null;
        }
        
        /// <summary>
        /// The comparison is order-sensitive. Any element that is not an HmiObjectHandle makes the
        /// lists unequal, even at the same position.
        /// </summary>
        private static bool AreSameHandleLists(IList first, IList second)
        {
            if (ReferenceEquals(first, second))
                return true;
            else if (null == first || null == second || first.Count != second.Count)
                return false;
            else
            {
                for (int i = 0; i < first.Count; i++)
                {
                    if (!(first[i] is HmiObjectHandle handle1)
                        || !(second[i] is HmiObjectHandle handle2)
                        || handle1 != handle2)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        private IList GetAxisList()
        {
            IHmiObjectManagerDataAccess daManager = AxisManager as IHmiObjectManagerDataAccess;
            if (null != daManager && ParentScreen != HmiObjectHandle.Empty)
            {
                // The axes are loaded in ascending SortIndex order, which is the order the
                // returned handle list keeps.
                MemberSelector memberSelector = ParentSelector.Create(ParentScreen, "SortIndex ASC");
                IList objectList = DAHelper.LoadObjects(daManager, memberSelector, true);

                HmiObjectHandleList axisList = new HmiObjectHandleList();
                foreach (IHmiObject hmiObject in objectList)
                {
                    IHmiYValueAxis axis = hmiObject?.BaseHmiObject as IHmiYValueAxis;
                    if (null != axis)
                    {
                        // Only axes on the left or right side are listed. An axis with any other
                        // side value is left out of the result.
                        if (axis.AxisSide == ValueAxisSide.AxisSideLeft || axis.AxisSide == ValueAxisSide.AxisSideRight)
                            axisList.Add(hmiObject.Handle);
                    }
                }

                return axisList;
            }

            // Without a data-access manager or a known parent screen, the result is an empty list,
            // never null.
            return new HmiObjectHandleList();        //set to empty value
        }
        #endregion

        #region Parent Screen
        private IHmiObject GetParentScreenItem(ITypeDescriptorContext typeDescContext)
        {
            ISite site = null;
            // Without a type descriptor context, the edited object instance supplies the site
            // instead.
            if (typeDescContext == null)
            {
                IComponent component = ObjectInstance as IComponent;
                if (component != null)
                {
                    site = component.Site;
                }
            }
            else
            {
                IComponent component = typeDescContext.Instance as IComponent;
                if (component != null)
                {
                    site = component.Site;
                }
            }
            if (site == null)
            {
                return null;
            }
            // The site must implement IUtahSite. Any other site type throws InvalidCastException
            // here.
            return ((IUtahSite)site).HmiObject;
        }

        private HmiObjectHandle GetParentHandle(ITypeDescriptorContext typeDescContext)
        {
            // As a side effect, this caches the screen object that OnObjectCreated compares new
            // objects against.
            parentScreenItem = GetParentScreenItem(typeDescContext);
            return parentScreenItem?.Handle ?? HmiObjectHandle.Empty;
        }
        #endregion

        private bool CanCreateNewObjects
        {
            get
            {
                // Create new objects only if this won't make the number of axes exceeding the maximum
                int? visibleAxes = grid?.Bodies[0]?.GridData?.GetRowCount();
                int maxNumberOfYAxes = MaxNumOfYAxes;

                // With 5 rows and a limit of 6 this returns true. With 6 rows it returns false,
                // and the input row and the add/copy/paste menu items get disabled.
                return visibleAxes < maxNumberOfYAxes;
            }
        }

        private IHmiObjects AxisManager
        {
            get
            {
                if (axisManager == null && ManagerHost != null)
                {
                    // The manager is fetched once and then reused. It stays null while no manager
                    // host is available.
                    axisManager = managerHost[typeof(HmiYValueAxis)];
                }
                return axisManager;
            }
        }

        private IManagerHost ManagerHost
        {
            get
            {
                if (context != null && managerHost == null)
                {
                    // The manager host is resolved lazily, because context is only available after
                    // Start.
                    managerHost = context.GetService(typeof (IManagerHost)) as IManagerHost;
                }
                return managerHost;
            }
        }

        private HmiObjectHandle ParentScreen
        {
          get
          {                
            // An empty handle is looked up again on every read until a parent is found. After that
            // the value stays cached until it is set.
            if (parentScreen.IsEmpty)
            {
                parentScreen = GetParentHandle(typeContext);
            }
            return parentScreen;
          }
          set
          {
            parentScreen = value;
          }
        }
        #region ICommandTarget Member
        /// <summary>
    		/// Define the method for handling run-time commands.
    		/// Override this method to handle your own commands.
    		/// </summary>
    		/// <param name="sender">The owner of these arguments (The command frontend, e.g. menu item).</param>
    		/// <param name="commandArgs">
    		/// Framework CommandArgs.
    		/// Conatins e.g. the command ID (CommandID) to determine, what command should be executed,
    		/// and a reference to interface ICommandArgsCallback provides
    		/// a reference to the command frontend sued for callbacks to enable/disable
    		/// or select/deselect (add checkmarks) on the command frontend (e.g. MenuItems).
    		/// </param>
    		/// <returns>
    		/// true, if the command was processed by this method, otherwise false.
    		/// If it is not handled here, the command is passed on to gridAdapter.
    		/// </returns>
    		public virtual bool OnCommand(object sender, CommandArgs commandArgs)
        {
            // Creates a new axis - Adds a new value axis to the grid and opens the dialog for enterring the settings.            
            bool bProcessed = false;   

            // The command depends on the status of the body grid.
            if (commandArgs.CommandID == "Project.AddInstance")
            {
                // Adding an axis is handled here directly. Every other command is passed to the
                // grid adapter.
                gridAdapter.DoRowInsert();
                bProcessed = true;
            }

            if (!bProcessed)
			{
                // gridAdapter handles EditRow/InsertRow/DeleteRow commands 
                ICommandTarget gridAdapterTarget = gridAdapter;
                if (null != gridAdapterTarget)
                {
                    bProcessed = gridAdapterTarget.OnCommand(sender, commandArgs);
                }
			}

			return bProcessed;
		}
        #endregion
    }
}
