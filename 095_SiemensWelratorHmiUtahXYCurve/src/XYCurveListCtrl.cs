using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using ResourceManager = System.Resources.ResourceManager;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    /// <summary>
    /// List control for handling of curves
    /// </summary>
    public class XYCurveListCtrl : TemplateUIEditorControl, ICommandTarget
    {
        private IHmiDeviceProxy currentDevice;
        private int oldCount = -1;
        private int maxNumOfCurves = -1;
        private IList selValue;
        private bool numericValueChanged;
        private ITypeDescriptorContext typeDesc;
        private string oldColumnIdentifier = string.Empty;
        private SelectEventHandler selectedEventHandler;
        private IManagerHost managerHost;
        private IHmiObjectManagerEvents curveEventManager;
        private Grid grid;
        private IHmiObject parentScreenItem;
        private bool startFlag = true;
        private XYCurveListViewData viewData;
        private UtahGridAdapter gridAdapter;
        private IHmiObjects curveManager;
        private HmiObjectHandle parentScreen = HmiObjectHandle.Empty;
        /// <summary>
        /// Resource manager kept at control level as grid's resource manager is reset to null 
        /// on OnCultureChanged on grid.
        /// </summary>
        private ResourceManager viewResourceManager;
        private IEventManager eventManager;
        private bool enabledInputRow = true;
        private bool betterCurveHandling;
        /// <summary>
        /// Just used to make sure, the RaiseEvent method isn't called by this method. So its ensured that no OnObjectChanged event arrives.
        /// Because of this, the OnObjectChanged rebuilds the grid and clears the overall cell content.
        /// </summary>
        private bool runEvent;
        /// <summary>
        /// True if a curve list was explicitly bound and curve operations must use this list instead of resolving by parent screen.
        /// </summary>
        private bool hasBoundCurveValue;

        /// <summary>
        /// Description: Constructor. This constructor initializes the resource manager and then initializes the
        /// component.
        /// </summary>
        public XYCurveListCtrl(bool betterCurveHandling)
        {
            this.betterCurveHandling = betterCurveHandling;

            // init resource manager here
            var resType = GetType();
            if (resType != null)
            {
                // The control keeps its own resource manager, because the grid's one is reset on
                // culture change.
                viewResourceManager = new ResourceManager(resType.FullName, resType.Assembly);
            }

            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the selValue.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public override object Value
        {
            get
            {
                return selValue;
            }

            set
            {
                // Anything that is not an IList, null included, is replaced by an empty handle
                // list, so selValue is never null after a set.
                selValue = value is IList list ? list : new HmiObjectHandleList();
            }
        }

        /// <summary>
        /// Starts the specified type context.
        /// </summary>
        /// <param name="typeContext">The type context.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            // While startFlag is set, RaiseEvent does not push a value or raise ValueChanged. Grid
            // rebuilds and manager events fired during Start therefore do not write back to the
            // edited property.
            startFlag = true;

            base.Start(typeContext, context, value);

            typeDesc = typeContext;
            // This is read before Value is assigned, because the Value setter turns a non-list
            // into an empty list and would hide that nothing was bound.
            hasBoundCurveValue = value is IList;
            Value = value;
            
            // Just continue, whether value has changed.
            if (!HasValueChanged(value as IList))
            {
                // The flag must be cleared before this early return. Otherwise later user edits
                // would never be reported.
                startFlag = false;
                return;
            }

            if (eventManager == null && context != null && context.Parent != null)
            {
                var cont = context.Parent;

                eventManager = cont.GetService(typeof(IEventManager)) as IEventManager;

                // The culture handler is subscribed only once, when the event manager is first
                // found.
                eventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
            }

            if (selectedEventHandler == null)
            {
                selectedEventHandler = new SelectEventHandler(OnGridSelection);

                if (grid != null)
                {
                    // The selection handler is attached only if the grid exists. Dispose detaches
                    // it by the same delegate instance.
                    grid.Bodies[0].SelectEvent += selectedEventHandler;
                }
            }

            // Register at curve manager for object changed/created/renamed/deleted events
            if (curveEventManager == null)
            {
                curveEventManager = ManagerHost[TypeResolver.XYCurve] as IHmiObjectManagerEvents;
                if (curveEventManager != null)
                {
                    // These subscriptions are made once per control and removed in Dispose.
                    curveEventManager.ObjectCreatedEvent += OnObjectCreated;
                    curveEventManager.ObjectChangedEvent += OnObjectChanged;
                    curveEventManager.ObjectDeletedEvent += OnObjectDeleted;
                    curveEventManager.ObjectRenamedEvent += OnObjectRenamed;
                }
                else
                {
                    return;
                }
            }

            if (viewData == null)
            {
                DoInitializeComponent();

                DoInitializeViewData();

                DoGridSetup(false);

                DoOperation();
            }
            else
            {
                if (this.typeContext != null)
                {
                    ParentScreen = GetParentHandle(this.typeContext);

                    // The grid is rebuilt only when the parent screen really changed. A repeated
                    // Start for the same screen keeps the existing grid.
                    if (!ParentScreen.Equals(viewData.Parent))
                    {
                        if (gridAdapter != null)
                        {
                            // The adapter first gets the new parent, then is disposed and rebuilt
                            // by DoGridSetup(true). Only the adapter is rebuilt; grid styling and
                            // event hookups from the first setup are kept.
                            gridAdapter.Parent = ParentScreen;

                            DisposeGridAdapter();

                            DoGridSetup(true);
                        }

                        // viewData is updated after the adapter is rebuilt. The limit is re-read
                        // because a different screen may belong to a different device.
                        viewData.Parent = ParentScreen;
                        viewData.MaxNumOfCurves = MaxNumOfCurves;

                        if (grid != null && grid.Bodies[0] != null)
                        {
                            grid.Bodies[0].Rebuild();
                        }
                    }
                }
            }

            startFlag = false;
        }

        /// <summary>
        /// Occurs when [culture changed].
        /// </summary>
        protected virtual void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            // Cached resources are released so strings are loaded again in the new culture.
            viewResourceManager?.ReleaseAllResources();
        }

        /// <summary>
        /// When context menu is being activated for configuration of curves, do not display "Add line" or "Paste"
        /// if maximum number of curves has been reached.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="args">not used here</param>
        private void OnGridContextMenuActivate(
            object sender,
            UtahGridAdapter.ContextMenuActivateEventArgs args)
        {
            bool maximumNumberOfCurvesReached = false;
            if (CurveManager != null)
            {
                // Count the objects instead of loading the whole list to keep memory usage low
                if (!ParentScreen.IsEmpty)
                {
                    IHmiObjectMemberSelector memberSelector = ParentSelector.Create(ParentScreen, null);
                    maximumNumberOfCurvesReached =
                        (CurveManager as IHmiObjectManagerDataAccess).GetObjectCount(memberSelector) >=
                        MaxNumOfCurves;
                }
            }

            // Below the limit the menus stay as they are.
            if (!maximumNumberOfCurvesReached)
            {
                return;
            }

            IContextMenuResource contextMenuResource = sender as IContextMenuResource;
            // Only the row header and body menus are changed. Column header menus are left alone.
            if (contextMenuResource == gridAdapter.RowHeaderContextMenu
                || contextMenuResource == gridAdapter.BodyContextMenu)
            {
                int iCount = 0;
                foreach (MenuItemX menuItemX in contextMenuResource.ListOfItems)
                {
                    string commandID = menuItemX.CommandID;
                    // At the limit, add, paste and copy are disabled, because each would create
                    // another curve.
                    if (commandID == "Project.AddInstance"
                        || commandID == "Edit.Paste"
                        || commandID == "Edit.Copy")
                    {
                        menuItemX.Enabled = false;
                    }

                    ++iCount;
                }
            }
        }

        /// <summary>
        /// Raises the event.
        /// </summary>
        private void RaiseEvent()
        {
            // Re-entrancy guard. Raising ValueChanged can cause the property to be written, which
            // fires OnObjectChanged and calls back here. That nested call is dropped, so the grid
            // is not rebuilt and cleared mid-edit.
            if (runEvent == false)
            {
                runEvent = true;
                if (!startFlag)
                {
                    // Value is refreshed before the event is raised, so listeners that read Value
                    // get the current curve list.
                    Value = GetCurrentCurveList();

                    RaiseValueChangedEvent(this, new EventArgs());
                }

                runEvent = false;
            }
        }

        /// <summary>
        /// Handles changes of objects of type XY trend
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="args">Arguments of the event</param>
        private void OnObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // The cells are cleared and rebuilt only for properties that change the shown text or
            // the source columns. Other property changes only propagate the value.
            if (args.PropertyName.Equals("XAxisTrendTag") || args.PropertyName.Equals("YAxisTrendTag") || 
                args.PropertyName.Equals("XAxisArchiveEntry") || args.PropertyName.Equals("YAxisArchiveEntry") ||
                args.PropertyName.Equals("XAxisArrayTag") || args.PropertyName.Equals("YAxisArrayTag")
                || args.PropertyName.Equals("TrendType") || args.PropertyName.Equals("Name") || args.PropertyName.Equals("YAxis"))
            {
                if (grid != null)
                {
                    // Cached cell contents are dropped before Rebuild, so the rebuild reads fresh
                    // property values.
                    viewData.ClearCells();
                    grid.Bodies[0].Rebuild();
                }
            }

            RaiseEvent();
        }

        /// <summary>
        /// Handles renames of instances of type xytrend
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="args">Arguments of the event</param>
        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs args)
        {
            RaiseEvent();
        }

        /// <summary>
        /// Handles deletion of instances of type xytrend
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="args">Arguments of the event</param>
        private void OnObjectDeleted(object sender, HmiObjectEventArgs args)
        {
            if (grid != null)
            {
                if (args != null && !args.Handle.IsEmpty && viewData.Curves != null)
                {
                    // The deleted handle is also removed from the list the view holds, so the grid
                    // and the reported value no longer contain it.
                    viewData.Curves.Remove(args.Handle);
                }
                viewData.ClearCells();
                grid.Bodies[0].Rebuild();
            }
            RaiseEvent();
        }

        /// <summary>
        /// Handles creation of instances of type xytrend
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="args">Arguments of the event</param>
        private void OnObjectCreated(object sender, HmiObjectEventArgs args)
        {         
            if (grid != null)
            {
                viewData.ClearCells();
                grid.Bodies[0].Rebuild();
            }

            if (args != null && !args.Handle.IsEmpty)
            {
                // Only curves created under this control's screen item are propagated. Curves
                // created for other screens just cause a rebuild.
                HmiObjectHandle parentHandle = args.Handle.GetHmiObject(CurveManager).Parent;

                if (parentScreenItem != null && parentScreenItem.Handle == parentHandle)
                {
                    RaiseEvent();
                }
            }
        }

        /// <summary>
        /// Determine if new entries can be created in the list, based on the number of instances
        /// in the manager already available.
        /// </summary>
        private bool CanCreateNewObjects
        {
            get
            {
                bool canCreateNewObjects = true;

                // Before the grid exists, creation is allowed.
                if (grid == null)
                {
                    return canCreateNewObjects;
                }

                if (grid.Bodies[0] != null && grid.Bodies[0].Rows != null)
                {
                    // The limit counts the rows already in the grid. For example, with a limit of
                    // 16, 16 rows makes this false, and so does 17.
                    if (grid.Bodies[0].GridData.GetRowCount() >= MaxNumOfCurves)
                    {
                        canCreateNewObjects = false;
                    }
                }

                return canCreateNewObjects;
            }
        }

        /// <summary>
        /// Handles a selection of a new cell in the grid, if the "Samples" column is being edited, invoke the
        /// event for value change
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Arguments of the event.</param>
        private void OnGridSelection(object sender, SelectEventArgs args)
        {
            if (args.SelectedAreas.Count > 0)
            {
                var colIds = args.SelectedAreas[0].ColumnIdentifiers;
                string newColumnIdentifier = colIds[0];
                // A Samples edit is reported only when the selection moves to another cell.
                // numericValueChanged marks that a value was typed there.
                if (oldColumnIdentifier.Equals("Samples") && numericValueChanged)
                {
                    RaiseEvent();
                    numericValueChanged = false;
                }

                // The current column is remembered so the next selection can tell whether Samples
                // was just left.
                oldColumnIdentifier = newColumnIdentifier;
            }
            // This runs on every selection, including an empty one.
            UIFreezeHandler.UpdateUI();
        }

        /// <summary>
        /// After inserting a new row in the trend curve list when having restricted the maximum possible number 
        /// in a trend in Device Settings, the user still had the chance to insert one more line - which did not really
        /// work. To avoid such a branch do not display the default input row any more when MaxNumOfTrends has been reached.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Arguments of the event.</param>
        private void OnGridVerticallyRebuild(object sender, EventArgs args)
        {
            // DefaultInputRow is changed only when the state flips, so a vertical rebuild does not
            // keep resetting it.
            if (CanCreateNewObjects == false)
            {
                if (enabledInputRow == true)
                {
                    enabledInputRow = false;
                    grid.Bodies[0].DefaultInputRow = false;
                }
            }
            else
            {
                if (enabledInputRow == false)
                {
                    enabledInputRow = true;
                    grid.Bodies[0].DefaultInputRow = true;
                }
            }
        }

        /// <summary>
        /// Perform final steps of initialization, i.e. Grid has been created during InitializeComponent(),
        /// which also creates the layout of the user control - after constructing this layout, add grid object again
        /// so it appears at the right position (above the buttons).
        /// </summary>
        protected void DoInitializeComponent()
        {
            if (grid != null)
            {
                SuspendLayout();
                Controls.Remove(grid.BaseControl);
                Controls.Add(grid.BaseControl);
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Description: This function initializes the view data for the curves control.
        /// </summary>
        protected void DoInitializeViewData()
        {
            GetDefaultColumns();

            viewData = new XYCurveListViewData(
                CurveManager,
                ParentScreen,
                GetDefaultColumns(),
                GetViewDataCurveList(),
                typeDesc)
                {
                    MaxNumOfCurves = MaxNumOfCurves
                };

            if (viewData == null)
            {
                return;
            }

            grid.Bodies[0].GridData = viewData;
        }

        protected void InitGridAdapter(ColumnDescription[] colDescArray)
        {
            // A fixed id is passed to the adapter, which has persistency turned on.
            const string gridAdapterUniqueId = "2FBEC658-20C9-4E4C-BC43-E9AE7E8EF02D";
            gridAdapter = new UtahGridAdapter(context, colDescArray, gridAdapterUniqueId, null, true);

            if (gridAdapter == null)
            {
                return;
            }

            // Columns can be hidden through the context menus but not sorted, because row order
            // follows SortIndex.
            gridAdapter.ColumnHiding = true;
            gridAdapter.Sortable = false;
            gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.SetColumnVisibility;
            gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.SetColumnVisibility;
            gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.SetColumnVisibility;
            gridAdapter.ContextMenuActivateEvent += OnGridContextMenuActivate;
            gridAdapter.Persistency = true;

            // Without a type context, no transaction host is passed to the adapter.
            var transactionHost = typeContext == null ? null : typeContext.GetService(typeof(ITransactionHost)) as ITransactionHost;
            gridAdapter.Setup(grid, CurveManager, viewResourceManager, ParentScreen, transactionHost);

            var support = gridAdapter.ReproductionSupport;
            if (support != null)
            {
                // Reproduction (copy/paste) is wrapped so that SortIndex is handled in place.
                gridAdapter.ReproductionSupport = new InPlaceCommandSupport("SortIndex", support);
            }
        }

        protected void DisposeGridAdapter()
        {
            if (gridAdapter != null)
            {
                gridAdapter.ContextMenuActivateEvent -= OnGridContextMenuActivate;
                gridAdapter.Dispose();
                gridAdapter = null;
            }
        }

        /// <summary>
        /// Description: This function initializes the grid of the curves control.
        /// </summary>
        protected void DoGridSetup(bool onlyGridAdapter)
        {
            if (grid == null)
            {
                return;
            }

            // Grid styling and the rebuild handler are set only on the first setup. Repeating them
            // would subscribe OnGridVerticallyRebuild twice.
            if (!onlyGridAdapter)
            {
                grid.Bodies[0].BackColor = Color.White;
                grid.Bodies[0].DefaultInputRow = true;
                grid.ColumnHeaders[0].NumberOfRows = 1;

                grid.RowHeaders[0].Columns[0].Width = 10;

                grid.Bodies[0].VerticallyRebuiltEvent += OnGridVerticallyRebuild;
            }

            if (viewData != null)
            {
                // The adapter's column descriptions follow the view data's column order, width and
                // hidden state.
                var columns = new ColumnDescription[viewData.Columns.Count];

                for (int i = 0; i < viewData.Columns.Count; i++)
                {
                    // Might also be HmiObjectProperty, therefore check before making the cast
                    var hmiObjectColumn1 = viewData.Columns[viewData.ColumnIdentifiers[i]] as HmiObjectColumn;
                    columns[i] = new ColumnDescription(hmiObjectColumn1.ColumnIdentifier, hmiObjectColumn1.Width, false, hmiObjectColumn1.Hidden);
                }

                InitGridAdapter(columns);
            }

            // The first column (Name) is locked.
            grid.Bodies[0].Columns[0].Lock = true;
        }

        /// <summary>
        /// Rebuilds the grid.
        /// </summary>
        protected void DoOperation()
        {
            grid?.DoOperation();
        }

        /// <summary>
        /// Gets the view columns.
        /// </summary>
        /// <returns>An array of view columns.</returns>
        private Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn[] GetDefaultColumns()
        {
            // The array size must match the number of columns added below. Adding a column without
            // enlarging it throws IndexOutOfRangeException.
            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn[] columns = new HmiObjectColumn[10];
            int i = 0;
           
            columns[i++] = new HmiObjectColumn("Name", "Name", null, null, 100);
            columns[i++] = new HmiObjectColumn("Display", "Display", null, null, 100);

            columns[i++] = new HmiObjectColumn("Line", "Line", null, null, 80);
            columns[i++] = new HmiObjectColumn("CurveSize", "CurveSize", null, null, 80);
            columns[i++] = new HmiObjectColumn("DotsStyle", "DotsStyle", null, null, 80);
            // The identifier "Samples" is also checked in OnGridSelection.
            columns[i++] = new HmiObjectColumn("Samples", "Samples", null, null, 100);

            columns[i++] = new HmiObjectColumn("TrendType", "TrendType", null, null, 130);
            columns[i++] = new HmiObjectColumn("SourceProp", "SourceProp", null, null, 180);

            columns[i++] = new HmiObjectColumn("YAxis", "YAxis", null, null, 140);

            columns[i++] = new HmiObjectColumn("CurveColor", "CurveColor", null, null, 120);
           
            return columns;
        }

        /// <summary>
        /// Determine if a new call of Start (i.e. called by MultiList) should be processed or not. If curve list
        /// hasn't changed there is no need to perform all time consuming actions once again.
        /// </summary>
        private bool HasValueChanged(IList valueList)
        {
            // This runs on the first call (oldCount is still -1) or when the list is null. A null
            // list is recorded as count 0, and processing is always requested.
            if (oldCount == -1 || valueList == null)
            {
                oldCount = valueList != null ? valueList.Count : 0;
                return true;
            }

            // A different count always means a change. For example, oldCount 3 and a new list of 4
            // returns true and stores 4.
            if (valueList.Count != oldCount)
            {
                oldCount = valueList.Count;
                return true;
            }

            // With the same count, the entries are compared position by position against the list
            // the view shows, so a reordered or swapped list with an equal count is still
            // processed.
            if (betterCurveHandling)
            {
                if (viewData?.Curves != null && !AreSameHandleLists(valueList, viewData.Curves))
                {
                    oldCount = valueList.Count;
                    return true;
                }
            }

            if (viewData != null)
            {
                // Parent Screen may have changed; i.e. when undo has been executed after deleting
                // a screen, therefore the handle is changed.
                if (viewData.Parent.Id != GetParentHandle(typeContext).Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get the list of curves. Primary source is the explicitly bound list, fallback is the old path over the parent screen.
        /// </summary>
        /// <returns>List of curves.</returns>
        private IList GetCurrentCurveList()
        {
            if (betterCurveHandling)
            {
                if (viewData?.Curves != null)
                {
                    return viewData.Curves;
                }

                var boundCurves = TryGetBoundCurveList();
                if (boundCurves != null)
                {
                    return boundCurves;
                }
            }

            return GetXYCurveList();
        }

        private IHmiObjectHandleList GetViewDataCurveList()
        {
            if (!betterCurveHandling)
            {
                return null;
            }

            // The as operator binds tighter than ??, so GetXYCurveList() is cast first and only
            // used when no bound list exists. A non-handle-list result becomes null.
            return TryGetBoundCurveList() ?? GetXYCurveList() as IHmiObjectHandleList;
        }

        private IHmiObjectHandleList TryGetBoundCurveList()
        {
            // Without an explicitly bound list this returns null, and callers fall back to
            // resolving curves by parent screen.
            if (!hasBoundCurveValue)
            {
                return null;
            }

            if (selValue is IHmiObjectHandleList typedValue)
            {
                return typedValue;
            }

            if (selValue == null)
            {
                return null;
            }

            // Only non-empty HmiObjectHandle entries are copied; other entries are skipped.
            var handleList = new HmiObjectHandleList();
            foreach (object entry in selValue)
            {
                if (entry is HmiObjectHandle handle && !handle.IsEmpty)
                {
                    handleList.Add(handle);
                }
            }

            // An empty bound list gives an empty handle list, meaning "no curves". A non-empty
            // list with no usable handles gives null, so the caller falls back. For example, three
            // entries that are all non-handles give null, but zero entries give an empty list.
            return handleList.Count > 0 || selValue.Count == 0 ? handleList : null;
        }

        private static bool AreSameHandleLists(IList first, IList second)
        {
            // The same instance counts as equal without walking it, which covers viewData.Curves
            // being the bound list itself.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null || first.Count != second.Count)
            {
                return false;
            }

            for (int i = 0; i < first.Count; i++)
            {
                // Entries that are not HmiObjectHandle never compare equal, even to each other, so
                // such lists always count as different.
                if (!(first[i] is HmiObjectHandle firstHandle &&
                      second[i] is HmiObjectHandle secondHandle &&
                      firstHandle == secondHandle))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the list of curves corresponding to the XYCurve screen item.
        /// </summary>
        /// <returns>IList of curves.</returns>
        private IList GetXYCurveList()
        {
            // Retrieve the HMI object item from context 
            if (parentScreenItem == null)
            {
                parentScreenItem = this.GetParentScreenItem(typeContext);
            }

            // Get curve list 
            IList curveList = null;
            bool fallBackToSelectorMechanism = true;

            if (parentScreenItem != null)
            {
                if (betterCurveHandling)
                {
                    IHmiObjectHandleList handleList = TryGetBoundCurveList();
                    if (handleList != null)
                    {
                        fallBackToSelectorMechanism = false;
                        curveList = handleList;
                    }
                    else
                    {
                        // If no usable list was bound, the value is read straight from the edited
                        // property of the instance.
                        IHmiObjectHandleList propertyList = typeDesc?.PropertyDescriptor?.GetValue(typeDesc.Instance) as IHmiObjectHandleList;
                        if (propertyList != null)
                        {
                            fallBackToSelectorMechanism = false;
                            curveList = propertyList;
                        }
                    }
                }
                else
                {
                    IHmiObjectReferences screenItemReferences = parentScreenItem.ForwardReferences;
                    if (screenItemReferences != null)
                    {
                        // Referencing curves are loaded in SortIndex order, so the grid order
                        // matches the stored curve order.
                        MemberSelector memberSelector = new MemberSelector(new ExcludeFilter(true, true, true), "SortIndex ASC");

                        IList curveItemList = ((IHmiObjectReferencesEx)screenItemReferences).GetReferencingObjects(TypeResolver.XYCurve.FullName, memberSelector, false);

                        // Once the references exist, the selector path is skipped even if no curve
                        // is found. In that case curveList stays null.
                        fallBackToSelectorMechanism = false;

                        if (curveItemList != null && curveItemList.Count > 0)
                        {
                            curveList = new HmiObjectHandleList();
                            foreach (IHmiObject curveObject in curveItemList)
                            {
                                if (curveObject != null)
                                {
                                    curveList.Add(curveObject.Handle);
                                }
                            }
                        }
                    }
                }

                // if it was not a instance of a screenitem which holds the curves, query the parent screen
                if (parentScreenItem == null || (fallBackToSelectorMechanism && CurveManager != null && ParentScreen != HmiObjectHandle.Empty))
                {
                    // This loads curves whose parent is the screen, also in SortIndex order. Only
                    // handles are loaded, not whole objects.
                    MemberSelector memberSelector = new MemberSelector(new ExcludeFilter(true, true, true), new ParentFilter(ParentScreen), "SortIndex ASC");
                    curveList = DAHelper.LoadHandles((IHmiObjectManagerDataAccess)CurveManager, memberSelector);
                }
            }

            return curveList;
        }

        private IHmiObject GetParentScreenItem(ITypeDescriptorContext typeDescContext)
        {
            ISite site = null;
            IHmiObject parentScreenItem = null;

            // Retrieve the site from the ObjectInstance
            if (typeDescContext == null)
            {
                // With no descriptor context, the site is taken from the edited object instance.
                if (ObjectInstance != null)
                {
                    site = ((IComponent)ObjectInstance).Site;
                }
            }
            else
            {
                IComponent viewData1 = typeDescContext.Instance as IComponent;
                if (viewData1 != null)
                {
                    site = viewData1.Site;
                }
            }

            // Get the screen item
            if (site != null)
            {
                // This assumes the site is an IUtahSite; another site type throws here.
                parentScreenItem = ((IUtahSite)site).HmiObject;
            }

            return parentScreenItem;
        }

        private HmiObjectHandle GetParentHandle(ITypeDescriptorContext typeDescContext)
        {
            parentScreenItem = GetParentScreenItem(typeDescContext);
              
            if (parentScreenItem != null)
            {
                return parentScreenItem.Handle;
            }

            return HmiObjectHandle.Empty;
        }

        /// <summary>
        /// Moves the down.
        /// </summary>
        public void MoveDown()
        {
        }

        /// <summary>
        /// Retrieve the maximum number of curves per screen from the device and buffer locally.
        /// </summary>
        private int MaxNumOfCurves
        {
            get
            {
                // The cached limit is re-read when the device proxy instance changes or nothing
                // has been read yet.
                if (currentDevice != DeviceProxy || maxNumOfCurves == -1)
                {
                    // 16 is the limit used when the device gives no usable value: no proxy, no
                    // service, no proxy type, or a property that is missing or not an int.
                    maxNumOfCurves = 16;

                    currentDevice = DeviceProxy;

                    if (currentDevice != null)
                    {
                        // Use device service to obtain the proxy definition (type)
                        IDeviceProxyService deviceProxyService = context.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService;
                        if (deviceProxyService != null)
                        {
                            Type deviceProxyType = deviceProxyService.GetDeviceProxyType(TypeResolver.XYCurve, currentDevice.GetType());

                            if (deviceProxyType != null)
                            {
                                // Get the value from the constants
                                object propValue = deviceProxyType.GetProperty("MaxNrOfCurves")?.GetValue(null, null);
                                if (propValue is int)
                                {
                                    maxNumOfCurves = (int)propValue;
                                }
                            }
                        }
                    }
                }

                return maxNumOfCurves;
            }
        }

        private IHmiObjects CurveManager
        {
            get
            {
                if (curveManager == null && ManagerHost != null)
                {
                    // The manager host is obtained through ManagerHost, which also fills
                    // managerHost.
                    curveManager = managerHost[TypeResolver.XYCurve];
                }

                return curveManager;
            }
        }

        private IManagerHost ManagerHost
        {
            get
            {
                // The host is resolved once from the context and then cached.
                if (context != null && managerHost == null)
                {
                    managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
                }

                return managerHost;
            }
        }

        private HmiObjectHandle ParentScreen
        {
            get
            {
                // An empty handle is resolved again on every read until a parent is found.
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

        /// <summary>
        /// Default handler for commands.
        /// </summary>
        /// <param name="sender">Sender of the command.</param>
        /// <param name="commandArgs">Arguments of the command.</param>
        /// <returns>A boolean which indicates whether the command was executed or not.</returns>
        public virtual bool OnCommand(object sender, CommandArgs commandArgs)
        {
            bool commandHandled = false;
            // The add command is handled here by inserting a row. Everything else goes to the
            // adapter's command target.
            if (commandArgs.CommandID == "Project.AddInstance")
            {
                gridAdapter.DoRowInsert();
                commandHandled = true;
            }

            if (!commandHandled)
            {
                ICommandTarget gridAdapterCommandTarget = gridAdapter as ICommandTarget;
                if (gridAdapterCommandTarget != null)
                {
                    commandHandled = gridAdapterCommandTarget.OnCommand(sender, commandArgs);
                }
            }

            return commandHandled;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Every subscription is removed before the objects are disposed, so no manager
                // event reaches a disposed grid or view data.
                if (eventManager != null)
                {
                    IEvent cultureDependantEvent = eventManager["CultureChanged"];

                    if (cultureDependantEvent != null)
                    {
                        // Removing a new delegate works because delegate equality compares target
                        // and method.
                        cultureDependantEvent.Targets -= new HmiObjectEventHandler(OnCultureChanged);
                    }

                    eventManager = null;
                }

                if (curveEventManager != null)
                {
                    curveEventManager.ObjectCreatedEvent -= OnObjectCreated;
                    curveEventManager.ObjectChangedEvent -= OnObjectChanged;
                    curveEventManager.ObjectDeletedEvent -= OnObjectDeleted;
                    curveEventManager.ObjectRenamedEvent -= OnObjectRenamed;

                    curveEventManager = null;
                }
                
                if (viewData != null)
                {
                    // viewData is disposed before the adapter and the grid that display it.
                    viewData.Dispose();
                    viewData = null;
                }

                if (gridAdapter != null)
                {
                    // The adapter is unsubscribed and disposed here too, in case
                    // DisposeGridAdapter was never called.
                    gridAdapter.ContextMenuActivateEvent -= OnGridContextMenuActivate;
                    gridAdapter.Dispose();
                    gridAdapter = null;
                }

                if (grid != null)
                {
                    // The rebuild and selection handlers are detached before the grid itself is
                    // disposed.
                    grid.Bodies[0].VerticallyRebuiltEvent -= OnGridVerticallyRebuild;
                    if (selectedEventHandler != null)
                    {
                        grid.Bodies[0].SelectEvent -= selectedEventHandler;
                        selectedEventHandler = null;
                    }

                    grid.Dispose();
                }
                
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceManager(typeof(XYCurveListCtrl));
            this.grid = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid();
            this.SuspendLayout();

            // 
            // grid
            // 
            this.grid.AccessibleDescription = ((string)(resources.GetObject("grid.AccessibleDescription")));
            this.grid.AccessibleName = ((string)(resources.GetObject("grid.AccessibleName")));
            this.grid.AllowSelection = true;
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grid.Anchor")));
            this.grid.AutoScroll = ((bool)(resources.GetObject("grid.AutoScroll")));
            this.grid.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("grid.AutoScrollMargin")));
            this.grid.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("grid.AutoScrollMinSize")));
            this.grid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grid.BackgroundImage")));
            this.grid.BorderColor = System.Drawing.Color.FromArgb(211, 211, 211);
            this.grid.BorderWidth = 1;
            this.grid.CategoryEditor = null;
            this.grid.CollapsableHierarchy = true;
            this.grid.ColumnWidth = 50;
            this.grid.DefaultInputRow = false;
            this.grid.DisplayCategoryExpansionSymbol = true;
            this.grid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grid.Dock")));
            this.grid.Enabled = ((bool)(resources.GetObject("grid.Enabled")));
            this.grid.GridData = null;
            this.grid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grid.ImeMode")));
            this.grid.Location = ((System.Drawing.Point)(resources.GetObject("grid.Location")));
            this.grid.MarginColor = System.Drawing.Color.FromArgb(247, 243, 233);
            this.grid.MarginColorFollowsNeighbor = false;
            this.grid.MarginGrid = true;
            this.grid.Name = "grid";
            this.grid.RightMouseButtonSelect = true;
            this.grid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grid.RightToLeft")));
            this.grid.RowHeight = 20;
            this.grid.ScrollerThickness = 16;
            this.grid.SelectionInProgressColor = System.Drawing.Color.FromArgb(100, 0,0,255);
            this.grid.SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode.Extended;
            this.grid.Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
            this.grid.StockLayout = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.StockLayout.ColumnAndRowHeaders;
            this.grid.TabIndex = ((int)(resources.GetObject("grid.TabIndex")));
            this.grid.Visible = ((bool)(resources.GetObject("grid.Visible")));

            // 
            // XYCurveListCtrl
            // 
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
            this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.grid);
            this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "XYCurveListCtrl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.TabIndex = ((int)(resources.GetObject("$this.TabIndex")));
            this.Visible = ((bool)(resources.GetObject("$this.Visible")));

            this.ResumeLayout(false);
        }

        #endregion
    }
}
