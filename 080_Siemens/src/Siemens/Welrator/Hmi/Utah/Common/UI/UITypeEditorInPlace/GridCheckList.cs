/*
 * An in-place value editor that shows a two-column grid of HMI objects, a name column and a check
 * box column, and lets the user tick which objects belong to the edited value. Start resolves the
 * incoming handle collection to objects, rebuilds the view data for the device of the edited
 * instance, and marks the matching keys in a CheckHashtable; that table's change events keep
 * checkedValuesList current, and Value turns the list back into handles. Mouse clicks and the
 * Space key flip a check cell through SetCheckBoxValue. Matrix and device-type-change events keep
 * the table and rows in step. startFlag holds back value-changed notifications while Start runs.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
using Siemens.Welrator.Hmi.Utah.Common.UI.HelpPlugin;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Device;
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.UI.HelpProvider;
using System.Collections.Generic;
using IContext = Siemens.Welrator.Hmi.Utah.Common.Base.IContext;
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CA1816
#pragma warning disable IDE1006

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Only the IContext constructor builds the grid and its view data. With the parameterless
    /// constructor grid1 stays null, and the members that check grid1 for null do nothing.
    /// </summary>
    public class GridCheckList : TemplateUIEditorControl, IHmiHelpObjectSupport
    {
        #region Data-Member--------------------------------------------------

        //In this Hashtable we save all Values of the Messageclasses, which are stored as Key in this Hashtable
        //if a new Messageclass is added on this Hashtable or a Messageclass is removed we handle this in
        //the methods AddNewMessageClassElement and RemoveMessageClassElement.
        protected CheckHashtable table = new CheckHashtable();
        /// <summary>
        /// Fixed pixel width that SetColumnsWidth gives the check column; the name column gets
        /// whatever width remains.
        /// </summary>
        protected const int CheckColumnWidth = 50;
        private string guid = string.Empty;
        /// <summary>
        /// Fixed identifier handed to ControlID.SetID each time the grid body's window handle is
        /// created, and exposed through AutoTestID.
        /// </summary>
        private string autoTestID = "0a09a617-4076-4233-babf-05bd389a26f2";
        /// <summary>
        /// State that AddNewMessageClassElement gives an element which appears in the matrix. When
        /// it is true, the element also goes into checkedValuesList and a value change is raised.
        /// </summary>
        protected bool defaultCheckValue = false;

        //The identifiers of the grids columns
        protected const string checkColumnIdentifier = "AcknowledgeOnArrive";
        /// <summary>
        /// Used both as the grid column identifier and as the member name bound by HmiObjectColumn.
        /// GetHelpString compares a cell's member name against it to recognise the name column.
        /// </summary>
        protected const string NameColumnIdentifier = "DisplayNameLocalized";

        //The editor mask control
        protected Grid grid1;
        /// <summary>
        /// Filled by DoGridSetup and passed to GridCheckListViewData in GetMessageClassViewData.
        /// The constructor connects a bare view data before DoGridSetup runs, so these columns only
        /// take effect on later reconnects made from Start.
        /// </summary>
        private HmiObjectColumn[] hmiObjectColumns = null;

        /// <summary>
        /// True only while Start runs. RaiseEvent checks it, so loading the initial checked values
        /// does not report a change to the caller.
        /// </summary>
        protected bool startFlag;
        /// <summary>
        /// The current selection, held as base IHmiObjects rather than handles. ObjectValueChanged
        /// and the add/remove helpers keep it free of duplicates, and the Value getter converts it
        /// to handles.
        /// </summary>
        protected ArrayList checkedValuesList = new ArrayList();
        /// <summary>
        /// Either a GridCheckListViewData bound to the message class collection, when a device is
        /// known, or a bare ViewData that only carries column definitions. DoConnectViewData
        /// disposes and replaces it.
        /// </summary>
        protected IViewData viewData;
        /// <summary>
        /// Grid body registered for help in AttachHelpSupport. The help methods return null or
        /// Rectangle.Empty while it is null.
        /// </summary>
        private IGrid helpSupportGrid;
        /// <summary>
        /// Stops RegisterBodyHelpSupport from registering twice, and tells
        /// UnregisterBodyHelpSupport whether the help service needs to be called.
        /// </summary>
        private bool bodyHelpSupportRegistered;

        /// <summary>
        /// Column set that GetMessageClassViewData hands to the view data. An override of
        /// DoGridSetup can supply a different set.
        /// </summary>
        protected HmiObjectColumn[] HmiObjectColumns
        {
            get
            {
                return this.hmiObjectColumns;
            }
            set
            {
                this.hmiObjectColumns = value;
            }
        }
        #endregion

        #region Methods------------------------------------------

        /// <summary>
        /// Creates grid1 docked to fill the control. Only the IContext constructor calls it, and it
        /// must run before any member touches grid1.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid1 = new Grid();
            this.SuspendLayout();
            // 
            // grid1
            // 
            this.grid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid1.Font = FontMetrics.DefaultFont;
            this.grid1.GridData = null;
            this.grid1.Name = "grid1";
            this.grid1.RowHeight = 20;
            this.grid1.ScrollerThickness = 0;
            this.grid1.ScrollMode = ScrollMode.Auto | ScrollMode.NoGap;
            this.grid1.Size = new System.Drawing.Size(200, 160);
            this.grid1.StockLayout = StockLayout.UserDefinedLayout;
            this.grid1.TabIndex = 0;
            // 
            // GridCheckList
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.grid1 });
            this.Name = "GridCheckList";
            this.Size = new System.Drawing.Size(200, 160);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Greys every column of the body while the control is disabled and restores the body's
        /// fore colour when it is enabled again. The Rebuild afterwards makes the new painter
        /// colours appear.
        /// </summary>
        private void OnEnabledChanged(object sender, EventArgs args)
        {
            if (this.grid1 != null)
            {
                if (!this.Enabled)
                {
                    foreach (Column col in this.grid1.Bodies[0].Columns)
                    {
                        col.Painter.ForeColor = Color.Gray;
                    }
                }
                else
                {
                    foreach (Column col in this.grid1.Bodies[0].Columns)
                    {
                        col.Painter.ForeColor = this.grid1.Bodies[0].ForeColor;
                    }
                }
                this.grid1.Bodies[0].Rebuild();
            }
        }

        ///<summary>
        /// Initialize the User control here
        ///</summary>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            //create Checkvalues of Value Attribute.
            //if the selected value is empty, we dont use the Checkvalues of the messageclasses.
            this.startFlag = true;
            // The finally block resets startFlag even if loading throws; otherwise later check
            // changes would never raise value-changed events.
            try
            {
                // For a collection, the handles are resolved first, then the view data is rebuilt,
                // which refills the table with every key unchecked, and only then InitValue sets
                // the checks. Reversing the last two steps would lose the checks. Non-null values
                // that are not collections skip both branches and only reach base.Start.
                if (value is ICollection)
                {
                    this.checkedValuesList = CheckedValuesListAsHmiObjects(value, context);
                    // typeContext must be non-null on this path, because its Instance is read to
                    // find the device.
                    IHmiObject selectedHmiObject = GetDeviceOfSelectedObject(typeContext.Instance);
                    this.ResetViewData(selectedHmiObject, (IList)value, context);
                    this.InitValue(this.table, this.checkedValuesList);
                }
                else if (value == null)
                {
                    // A null value leads to a bare ViewData with the current columns and no rows.
                    // checkedValuesList is not touched here.
                    this.ResetViewData(null, null, context);
                }
                // base.Start runs while startFlag is still true, so RaiseEvent stays silent during
                // it.
                base.Start(typeContext, context, value);
            }
            finally
            {
                this.startFlag = false;
            }
        }

        /// <summary>
        /// Tries three routes in order. An IHmiObject gives its Device. An IComponent whose Site is
        /// an IUtahSite gives the Device of the site's HmiObject. If both fail and the instance is
        /// an IServiceProvider, the IHmiDevice service is asked for. A null instance, or none of
        /// these matching, gives null, which makes Start fall back to a bare view data.
        /// </summary>
        protected virtual IHmiObject GetDeviceOfSelectedObject(object selectedObject)
        {
            IHmiObject hmiObject = null;
            if (selectedObject != null)
            {
                //Get the IHmiObject, is the selected object instance.
                if (selectedObject is IHmiObject)
                {
                    //Device object (why ever, e.g. if called from Systemdiagnosis plugin)
                    hmiObject = (selectedObject as IHmiObject).Device;
                }
                else if (selectedObject is IComponent)
                {
                    // use the UtahSite and get the IHmiObject to work with.
                    IUtahSite site = ((selectedObject as IComponent).Site as IUtahSite);
                    if (site != null)
                    {
                        IHmiObject tmpObject = site.HmiObject;
                        if (tmpObject != null)
                        {
                            // The device must itself be an IHmiObject; otherwise the result is
                            // null and the service-provider fallback below is tried.
                            hmiObject = tmpObject.Device as IHmiObject;
                        }
                    }
                }
                if (hmiObject == null)
                {  //maybe instance is a wrapper component
                    if (selectedObject is System.IServiceProvider)
                    {
                        hmiObject = (selectedObject as IServiceProvider).GetService(typeof(IHmiDevice)) as IHmiObject;
                    }
                }
            }
            return hmiObject;
        }

        // gets the hmiObject that is present in the global selectionSevice
        // or null if the primarselection in the globalselectionservice is not present
        private IHmiObject GetPrimarySelection(IContext context)
        {
            IHmiObject _hmiObject = null;

            // Takes the primary selection directly when it is an IHmiObject. Otherwise, when it is
            // a component, it takes the HmiObject of the component's site. Without the selection
            // service the result is null.
            IGlobalSelectionService globalSelection = context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
            if (globalSelection != null)
            {
                _hmiObject = globalSelection.PrimarySelection as IHmiObject;
                if (_hmiObject == null)
                {
                    IComponent comp = globalSelection.PrimarySelection as IComponent;
                    if (comp != null)
                    {
                        _hmiObject = (comp.Site as IUtahSite).HmiObject;
                    }
                }
            }
            return _hmiObject;
        }

        /// <summary>
        /// Does nothing when no object is given, and requires viewData to be an HmiObjectViewData.
        /// A null or empty handle list keeps the existing member selector and points it at the
        /// device, so every object of the type on that device is listed. Otherwise the selector is
        /// replaced by a filtered one built from the handles.
        /// </summary>
        protected void InitViewDataCollection(IHmiObject selectionHmiObject, IList handleList, IContext context)
        {
            if (selectionHmiObject != null)
            {
                HmiObjectViewData memberSelectorWithHandle = (HmiObjectViewData)this.viewData;
                //set membercollection to all allowed Object in the Project
                if (handleList == null || handleList.Count == 0)
                {
                    // The device is set through the collection's selector, but the sorter is set
                    // through the view data's own MemberSelector property.
                    memberSelectorWithHandle.Collection.MemberSelector.Device = selectionHmiObject.Device;
                    //Must be set different the legacy code ( HmiMemberSelector -> .SorterString.SetString "Name ASC")
                    memberSelectorWithHandle.MemberSelector.SorterString = "Name ASC";
                    return;
                }

                //else write all Messageclasses, that are set in the Project in the table
                Type tmpType = memberSelectorWithHandle.Collection.MemberSelector.HmiType;
                IHmiObjectMemberSelector hmiMemberSelector = CreateDefaultMemberSelector(handleList);
                hmiMemberSelector.HmiType = tmpType;
                hmiMemberSelector.Device = selectionHmiObject.Device;
                //Default sorter string
                hmiMemberSelector.SorterString = "Name ASC";
                // Swapping the collection's selector is what makes the new filter and device apply
                // to the rows shown.
                memberSelectorWithHandle.Collection.MemberSelector = hmiMemberSelector;
            }
        }

        //Stores all IHmiObject, written in the CheckboxGrid (As IHmiObject not as Handle)
        protected ArrayList CheckedValuesListAsHmiObjects(object val, IContext context)
        {
            // Every element must be an HmiObjectHandle, or the foreach cast throws. Handles that
            // resolve to null are skipped; for example, three handles with one unresolved give a
            // list of two objects. A value that is not an ICollection gives an empty list.
            ArrayList checkedValList = new ArrayList();
            ICollection col = val as ICollection;
            if (col != null)
            {
                foreach (HmiObjectHandle item in col)
                {
                    IHmiObject obj = item.GetHmiObject(context);
                    if (obj != null)
                    {
                        // BaseHmiObject is stored rather than the resolved object itself.
                        checkedValList.Add(obj.BaseHmiObject);
                    }
                }
            }
            return checkedValList;
        }

        //Inittalize the Values in the Hashtable with the given Checkedvalues
        protected void InitValue(CheckHashtable hashtable, ArrayList checkedValues)
        {
            // FillHashTable first resets every key to false, so checks from an earlier value are
            // dropped. Any ValueChangedEvent raised by the assignments below reaches
            // ObjectValueChanged, which finds the key already in checkedValuesList and so adds
            // nothing.
            FillHashTable(hashtable);
            foreach (object key in checkedValues)
            {
                //Set all checked Elements in the Hashtable to true and call the
                //code for an object value changed if you check an element.
                hashtable[key] = true;                   
            }
            // The rebuild repaints the check boxes with the new table contents.
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                this.grid1.Bodies[0].Rebuild();
            }
        }

        #endregion//Methods

        #region Construktor / Destructor

        /// <summary>
        /// Leaves grid1 and viewData null, so the control shows no grid.
        /// </summary>
        public GridCheckList()
        {
            // all these things are only inialized in constructor, which has an context as Argument.
        }

        /// <summary>
        /// A null context leaves the control as empty as the parameterless constructor does. The
        /// order below matters: the grid must exist before view data is attached; the bare view
        /// data comes before the columns exist; and events are hooked only after Bodies[0] has been
        /// set up. Real rows arrive later through Start.
        /// </summary>
        public GridCheckList(IContext context)
        {
            if (context != null)
            {
                InitializeComponent();
                //Every user control needs a viewdata   
                this.DoConnectViewData(null, null, context);
                //This user control needs a Grid with two elements and several rows and columns
                this.grid1.GridData = this.viewData;
                // Adds the two columns and sets HmiObjectColumns. It runs after GridData is
                // assigned, so the body already has a data source when columns are added.
                DoGridSetup(context);
                this.SetGridLayout();
                // Subscribes on Bodies[0], so it must follow the grid setup.
                this.HookGridEvents();
                this.grid1.DoOperation();
                // Lets Tab on the last cell move focus out of the grid instead of wrapping.
                this.grid1.Bodies[0].LeaveGridOnLastCellTabKey = true;
                this.AttachHelpSupport(this.grid1.Bodies[0]);
                // Starts with the name cell of the top row selected.
                this.SelectFirstCell();
            }
        }

        //Fires always after the Grid is created
        protected virtual void SelectFirstCell()
        {
            // Selects the name column of the top row. With SingleCell selection, Space does
            // nothing until the user moves to the check column.
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                this.grid1.Bodies[0].CreateSelection(new string[] { NameColumnIdentifier }, new object[] { AreaDescription.TopRow });
            }
        }

        protected void HookEventsViewData()
        {
            // MatrixChanged keeps the table in step with rows that are added or removed. The
            // device-type hook is made only for an HmiObjectViewData whose collection has a
            // manager, since the event manager is looked up through that manager's context.
            if (this.viewData != null)
            {
                // Needed for adding and removing entries
                this.viewData.MatrixChangedEvent += new MatrixChangedEventHandler(this.MatrixChanged);
            }

            HmiObjectViewData hmiObjectViewData = this.viewData as HmiObjectViewData;
            if (hmiObjectViewData != null && hmiObjectViewData.Collection != null && hmiObjectViewData.Collection.Manager != null)
            {
                // Needed for the Changing of the DeviceType
                IEventManager evMgr = hmiObjectViewData.Collection.Manager.Context.GetService(typeof(IEventManager)) as IEventManager;
                if (evMgr != null)
                {
                    // The event is looked up by name; if it is absent, no handler is attached.
                    IEvent tmpEvent = evMgr["DeviceTypeChanging"];
                    if (tmpEvent != null)
                    {
                        tmpEvent.Targets += new DeviceTypeChangeEventHandler(this.HandleDeviceTypeChanging);
                    }
                }
            }
        }

        private void UnHookEventsViewData()
        {
            if (this.viewData != null)
            {
                // Removing a newly created delegate works because C# delegate equality compares
                // target and method, so it matches the one added in HookEventsViewData.
                this.viewData.MatrixChangedEvent -= new MatrixChangedEventHandler(this.MatrixChanged);
            }
            HmiObjectViewData memberSelectorWithHandle = this.viewData as HmiObjectViewData;
            if (memberSelectorWithHandle != null && memberSelectorWithHandle.Collection != null && memberSelectorWithHandle.Collection.Manager != null)
            {
                IEventManager evMgr = memberSelectorWithHandle.Collection.Manager.Context.GetService(typeof(IEventManager)) as IEventManager;
                if (evMgr != null)
                {
                    IEvent tmpEvent = evMgr["DeviceTypeChanging"];
                    if (tmpEvent != null)
                    {
                        tmpEvent.Targets -= new DeviceTypeChangeEventHandler(this.HandleDeviceTypeChanging);
                    }
                }
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnHookGridEvents, which Dispose calls.
        /// </summary>
        private void HookGridEvents()
        {
            if (this.table != null)
            {
                // Needed for handle Object Value Changed of The User Created Events in the Columns of the Grid and work with them.
                this.table.ValueChangedEvent += new CheckHashtable.ValueChangedEventHandle(this.ObjectValueChanged);
            }
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                // The handle events keep the automated-test ID registered for the life of each
                // window handle of the body, including recreated ones.
                this.grid1.Bodies[0].BaseControl.HandleDestroyed += new EventHandler(this.Grid_OnHandleDestroyed);
                this.grid1.Bodies[0].BaseControl.HandleCreated += new EventHandler(this.Grid_OnHandleCreated);
                // call this event first, if i wanted to handle it differently then the base.gridControl
                this.grid1.Bodies[0].BaseControl.MouseDown += new MouseEventHandler(this.GridOnMouseDown);
                // Needed for handling the keydown Event (Space for Checking)
                this.grid1.Bodies[0].BaseControl.KeyDown += new KeyEventHandler(this.GridOnKeyDown);
                //Needed for Setting the intial columnswidth.
                this.grid1.Bodies[0].BaseControl.SizeChanged += new EventHandler(this.GridOnSizeChanged);
                // Needed for Systemdiagnosis testing functionality.
                this.grid1.Bodies[0].SelectEvent += new SelectEventHandler(this.OnSelectionChanged);
            }
            // Subscribed on the control itself rather than on the grid body.
            this.EnabledChanged += new EventHandler(this.OnEnabledChanged);
        }
        /// <summary>
        /// Mirrors HookGridEvents with the same null guards, so it is harmless when grid1 was never
        /// built.
        /// </summary>
        private void UnHookGridEvents()
        {
            //only unhook if object exist
            if (this.table != null)
            {
                this.table.ValueChangedEvent -= new CheckHashtable.ValueChangedEventHandle(this.ObjectValueChanged);
            }
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                this.grid1.Bodies[0].BaseControl.HandleDestroyed -= new EventHandler(this.Grid_OnHandleDestroyed);
                this.grid1.Bodies[0].BaseControl.HandleCreated -= new EventHandler(this.Grid_OnHandleCreated);
                // call this event first, if i wanted to handle it differently then the base.gridControl
                this.grid1.Bodies[0].BaseControl.MouseDown -= new MouseEventHandler(this.GridOnMouseDown);
                // Needed for handling the keydown Event (Space for Checking)
                this.grid1.Bodies[0].BaseControl.KeyDown -= new KeyEventHandler(this.GridOnKeyDown);
                //Needed for Setting the intial columnswidth.		
                this.grid1.Bodies[0].BaseControl.SizeChanged -= new EventHandler(this.GridOnSizeChanged);
                this.grid1.Bodies[0].SelectEvent -= new SelectEventHandler(this.OnSelectionChanged);
            }
            this.EnabledChanged -= new EventHandler(this.OnEnabledChanged);
        }

        /// <summary>
        /// Unhooks before disposing so the disposed view data can no longer call back. Setting the
        /// field to null makes later calls skip it.
        /// </summary>
        protected void DisposeViewData()
        {
            if (this.viewData != null)
            {
                this.UnHookEventsViewData();
                this.viewData.Dispose();
                this.viewData = null;
            }
        }

        /// <summary>
        /// Applies only when a body exists. It gives white backgrounds and borders, no drag or auto
        /// fill-out, single-cell selection, and no selection on right click.
        /// </summary>
        protected virtual void SetGridLayout()
        {
            if (this.grid1.Bodies.Count > 0)
            {
                this.grid1.Bodies[0].AllowAutoFillout = false;
                this.grid1.Bodies[0].AllowDrag = false;
                this.grid1.Bodies[0].BackColor = Color.White;
                this.grid1.Bodies[0].BorderColor = Color.White;
                this.grid1.Bodies[0].BorderWidth = 1;
                this.grid1.Bodies[0].DefaultInputRow = false;
                this.grid1.Bodies[0].DisplayCategoryExpansionSymbol = true;
                this.grid1.Bodies[0].LockedColumnsBorderColor = Color.Empty;
                this.grid1.Bodies[0].MarginColor = System.Drawing.Color.White;
                this.grid1.Bodies[0].MarginColorFollowsNeighbor = false;
                this.grid1.Bodies[0].MarginGrid = false;
                this.grid1.Bodies[0].SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode.SingleCell;
                this.grid1.Bodies[0].RightMouseButtonSelect = false;
            }
        }

        /// <summary>
        /// The coordinates are relative to the body's control, because the handler is attached to
        /// that control. A click anywhere is hit-tested, but SetCheckBoxValue acts only on the
        /// check column, so other clicks change nothing.
        /// </summary>
        protected virtual void GridOnMouseDown(object sender, MouseEventArgs args)
        {
            Point screenPosition = new Point(args.X, args.Y);
            Cell tmpCell = this.grid1.Bodies[0].HitTest(screenPosition);
            this.SetCheckBoxValue(tmpCell, checkColumnIdentifier);
        }

        //This Method sets the checkboxValues in the ICollection objectValue.
        protected bool SetCheckBoxValue(Cell currentCell, string columnIdentifier)
        {
            // Acts only on a non-null cell in the given column that is not read-only, and returns
            // true in that case. Boolean content is negated; other content is left as it is but
            // still repainted. Only the cell's rectangle is invalidated; for example, column
            // XOffset 150 and width 50 with row YOffset 40 and height 20 give (150, 40, 50, 20).
            bool retVal = false;
            if (currentCell != null && currentCell.AssociatedColumn.Identifier == columnIdentifier &&
                // no check if cell is static.
                (currentCell.CellData.CellRestriction != CellDescription.CellRestrictions.ReadOnly))
            {
                object oldValue = currentCell.CellData.Content.ReadAttribute();
                if (oldValue is bool)
                {
                    // Writing through the cell content is how the new state reaches the data
                    // behind the grid.
                    currentCell.CellData.Content.WriteAttribute(!(bool)oldValue);
                }
                Rectangle invalidRect = new Rectangle(currentCell.AssociatedColumn.XOffset, currentCell.AssociatedRow.YOffset,
                                                      currentCell.AssociatedColumn.Width, currentCell.AssociatedRow.Height);
                this.grid1.Bodies[0].BaseControl.Invalidate(invalidRect);
                // Update paints the invalidated cell at once instead of waiting for the next paint
                // message.
                this.grid1.Bodies[0].BaseControl.Update();
                retVal = true;
            }
            return retVal;
        }

        protected virtual void GridOnKeyDown(object sender, KeyEventArgs args)
        {
            // Space toggles the cell at the first column and first row of the first selected area,
            // through the same path a mouse click uses. If that cell is in the name column,
            // nothing changes.
            if (args.KeyCode == Keys.Space && this.grid1.Bodies[0].Selection != null && this.grid1.Bodies[0].Selection.Count > 0)
            {
                // here we have the mouse behavior.
                Cell tmpCell = grid1.Bodies[0].Cells[grid1.Bodies[0].Selection[0].ColumnIdentifiers[0], grid1.Bodies[0].Selection[0].RowIdentifiers[0]];
                this.SetCheckBoxValue(tmpCell, checkColumnIdentifier);
            }
        }

        //Connect the ViewData to the right Collection
        protected virtual void DoConnectViewData(IHmiObject selectedHmiObject, IList handleList, IContext context)
        {
            // Always disposes the previous view data first. With an object, a
            // GridCheckListViewData is filtered for the device, the shared table is refilled and
            // handed to it, and its events are hooked. Without one, a bare ViewData copies the
            // current column identifiers.
            this.DisposeViewData();
            if (selectedHmiObject != null)
            {
                // GetMessageClassViewData must return a GridCheckListViewData, because the result
                // is cast to it below.
                this.viewData = this.GetMessageClassViewData(context) as HmiObjectViewData;
                this.InitViewDataCollection(selectedHmiObject, handleList, context);
                //Filling our Table with all Messageclasses
                this.FillHashTable(this.table);
                ((GridCheckListViewData)this.viewData).table = this.table;
                this.HookEventsViewData();
            }
            else
            {
                ViewData viewData = new ViewData();
                // The guard lets this path run from the constructor, before the grid has any
                // columns.
                if (this.grid1 != null && this.grid1.Bodies != null && this.grid1.Bodies.Count > 0 && this.grid1.Bodies[0].Columns != null)
                {
                    // Remove all existing rows, else we will of them.
                    this.grid1.Bodies[0].ClearVisibleRows();
                    foreach (Column col in this.grid1.Bodies[0].Columns)
                    {
                        // One column is added for each grid column, with its identifier passed as
                        // both of the first two arguments.
                        viewData.AddColumn(col.Identifier, col.Identifier, null, 0);
                    }
                }
                this.viewData = viewData;
            }
        }

        /// <summary>
        /// Collects the id of each handle through DAHelper.GetId into a GuidList sized to the list;
        /// for example, two handles give a list of two ids. An object passes the result if either
        /// the ExcludeFilter or the IdFilter accepts it. handleList must be non-null.
        /// </summary>
        protected IHmiObjectMemberSelector CreateDefaultMemberSelector(IList handleList)
        {
            IMemberSelectorFilter excludeFilter = new ExcludeFilter(true, true, true);
            IMemberSelectorFilter idFilter;
            GuidList guids = new GuidList(handleList.Count);
            for (int count = 0; count < handleList.Count; count++)
            {
                guids.Add(DAHelper.GetId(handleList[count]));
            }
            idFilter = new IdFilter(guids);
            return new MemberSelector(new OrFilter(excludeFilter, idFilter), null);
        }

        /// <summary>
        /// After reconnecting, the body is pointed at the new view data; grid1 must already exist.
        /// </summary>
        protected void ResetViewData(IHmiObject selectedHmiObject, IList handleList, IContext context)
        {
            this.DoConnectViewData(selectedHmiObject, handleList, context);
            this.grid1.Bodies[0].GridData = this.viewData;
        }

        //Gets the ViewData of the corresponding IHmiObject Collection.
        //As there exists only one IHmiObject collection we need a way to differentiate between collections.
        protected virtual IViewData GetMessageClassViewData(IContext context)
        {
            // The collection is null when the context offers no IManagerHost. The columns come
            // from HmiObjectColumns, which DoGridSetup sets.
            return new GridCheckListViewData(this.GetMessageClassCollection(context), this.HmiObjectColumns);
        }

        //Fills the Messageclassess as Keys in the Hashtable and sets all Values to default = false
        protected virtual void FillHashTable(CheckHashtable hashtable)
        {
            // With no view data, the table keeps its old keys. Otherwise it is cleared and
            // refilled with every row's object set to false, in the view data's row order. The
            // view data must be an HmiObjectViewData for the conversion.
            if (this.viewData != null)
            {
                hashtable.Clear();
                int numRows = this.viewData.GetRowCount();
                for (int i = 0; i < numRows; i++)
                {
                    IHmiObject msgcls = ((HmiObjectViewData)this.viewData).ConvertToIHmiObject(this.viewData.RowFromIndex(i));
                    hashtable.Add(msgcls, false);
                }
            }
        }

        protected virtual void DoGridSetup(IContext context)
        {
            // BodyOnly layout makes Bodies[0] the grid's only body. A string painter draws the
            // name column and a check box painter draws the check column; both show the
            // invalid-cell background colour.
            this.grid1.StockLayout = StockLayout.BodyOnly;
            CellPainter myPainter = new StringCellPainter();
            myPainter.InvalidBackColor = Colors.GridCellInvalidBackground;
            this.grid1.Bodies[0].AddColumn(myPainter, null, NameColumnIdentifier, null);

            myPainter = new CheckBoxCellPainter();
            myPainter.InvalidBackColor = Colors.GridCellInvalidBackground;
            this.grid1.Bodies[0].AddColumn(myPainter, null, checkColumnIdentifier, null);
            // Sets the first widths here; GridOnSizeChanged repeats this on every resize.
            SetColumnsWidth(grid1.Bodies[0]);

            // Each column's identifier doubles as the member name it binds to.
            HmiObjectColumns =
            [
                new HmiObjectColumn(NameColumnIdentifier, NameColumnIdentifier),
                new HmiObjectColumn(checkColumnIdentifier, checkColumnIdentifier)
            ];
        }

        /// <summary>
        /// Recalculates the widths whenever the body's control resizes, as long as the sender
        /// implements IGrid.
        /// </summary>
        protected void GridOnSizeChanged(object sender, EventArgs args)
        {
            IGrid grid = sender as IGrid;
            if (grid != null)
            {
                this.SetColumnsWidth(grid);
            }
        }

        /// <summary>
        /// The check column gets 50 and the name column fills the rest of the body's width after
        /// the scroller. For example, a body 200 wide with scroller thickness 0 gives the name
        /// column 200 - 0 - 50 = 150. If the check column is missing, the name column gets the
        /// whole width. The width is always read from grid1's first body, whatever grid is passed.
        /// </summary>
        protected virtual void SetColumnsWidth(IGrid grid)
        {
            if (grid != null)
            {
                int checkWidth = 0;
                if (grid.Columns[checkColumnIdentifier] != null)
                {
                    // The chained assignment sets the column width and records it for the
                    // name-column calculation.
                    checkWidth = grid.Columns[checkColumnIdentifier].Width = GridCheckList.CheckColumnWidth;
                }
                if (grid.Columns[GridCheckList.NameColumnIdentifier] != null)
                {
                    grid.Columns[NameColumnIdentifier].Width = this.grid1.Bodies[0].BaseControl.Width - this.grid1.Bodies[0].ScrollerThickness - checkWidth;
                }
            }
        }

        // Reaction for when the grid cell value is changed: changes the value in the Hashtable.
        protected virtual void ObjectValueChanged(object sender, CheckHashtable.ValueChangedEventArgs args)
        {
            // Ignores senders that are not a CheckHashtable, an empty table, and non-boolean
            // values. A true value adds the key if it is absent; a false value removes it if
            // present. Only a real change raises the event, so checking the same object twice
            // gives one add and one event.
            if (sender is CheckHashtable && (sender as CheckHashtable).Count > 0 && args.Value is bool)
            {
                if ((bool)args.Value)
                {
                    if (!this.checkedValuesList.Contains(args.Key))
                    {
                        this.checkedValuesList.Add(args.Key);
                        this.RaiseEvent();
                    }
                }
                else
                {
                    if (this.checkedValuesList.Contains(args.Key))
                    {
                        this.checkedValuesList.Remove(args.Key);
                        this.RaiseEvent();
                    }
                }
            }
        }

        // Reaction for when the configured data objects of the grid changed through the changing of the hmiFolder:
        // Adds an entry for a new element to the Hashtable or removes the entry for an element that is deleted.
        // If a Messageclass is added in the MessageclassEditorInPlace we only need to add it to the Hashtable.
        // The GridView is synchronized in the Method OnWriteIObjectObtained.
        private void MatrixChanged(MatrixChangeEventArgs args)
        {
            // Only Change events are handled. The sign of NumOfElements decides between adding and
            // removing; zero does nothing.
            if (args.EventType == MatrixChangeEventArgs.MatrixChangeType.Change)
            {
                // Get the changed IHmiObjects
                ICollection knownElements = ((HmiObjectViewData)this.viewData).ConvertToIHmiObjectCollection(args.Identifiers);
                if (knownElements != null)
                {
                    if (args.NumOfElements > 0)
                    {
                        // Known Elements were added
                        foreach (IHmiObject tmpMsg in knownElements)
                        {
                            // Each new object becomes a table key with the default check state.
                            this.AddNewMessageClassElement(tmpMsg);
                        }
                    }
                    else if (args.NumOfElements < 0)
                    {
                        // Known Elements were deleted
                        foreach (IHmiObject tmpMsg in knownElements)
                        {
                            // Each deleted object leaves the table and, if it was checked, the
                            // selection.
                            this.RemoveMessageClassElement(tmpMsg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the key to the table with defaultCheckValue, and also to the selection when that
        /// value is true.
        /// </summary>
        protected virtual void AddNewMessageClassElement(object key)
        {
            this.table.Add(key, this.defaultCheckValue);
            if (this.defaultCheckValue)
            {
                this.AddCheckedValuesElement(key);
            }
        }

        /// <summary>
        /// Removes the key from the table and from the selection. A value change is raised only if
        /// the key had been checked.
        /// </summary>
        protected virtual void RemoveMessageClassElement(object key)
        {
            this.table.Remove(key);
            this.RemoveCheckedValuesElement(key);
        }

        /// <summary>
        /// Raises a change only when the key was actually in the list.
        /// </summary>
        private void RemoveCheckedValuesElement(object key)
        {
            if (this.checkedValuesList.Contains(key))
            {
                this.checkedValuesList.Remove(key);
                this.RaiseEvent();
            }
        }

        /// <summary>
        /// Adds the key only once, and raises a change only when it was added.
        /// </summary>
        private void AddCheckedValuesElement(object key)
        {
            if (!this.checkedValuesList.Contains(key))
            {
                this.checkedValuesList.Add(key);
                this.RaiseEvent();
            }
        }

        /// <summary>
        /// Forwards a value change to the base class unless Start is running.
        /// </summary>
        protected virtual void RaiseEvent()
        {
            if (!this.startFlag)
            {
                this.RaiseValueChangedEvent(this, new EventArgs());
            }
        }

        //The object manager of all Messageclass Objects.
        protected virtual IHmiObjects GetMessageClassManager(IContext context)
        {
            // Gets the manager of message class objects from the context's IManagerHost, indexed
            // by TypeResolver.MessageClass. The result is null without a host.
            IHmiObjects tmpObj = null;
            IManagerHost tmpHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            if (tmpHost != null)
            {
                tmpObj = tmpHost[TypeResolver.MessageClass];
            }
            return tmpObj;
        }

        // The object manager of the hmiFolder Objects.
        private IHmiObjects GetFolderManager(IContext context)
        {
            // Same lookup as GetMessageClassManager, but indexed by TypeResolver.Folder.
            IHmiObjects tmpObj = null;
            IManagerHost tmpHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            if (tmpHost != null)
            {
                tmpObj = tmpHost[TypeResolver.Folder];
            }
            return tmpObj;
        }

        protected IHmiObjectCollection GetMessageClassCollection(IContext context)
        {
            // Null when no manager is found, which leaves the view data without a collection.
            IHmiObjectCollection tmpCol = null;
            IHmiObjects tmpObj = this.GetMessageClassManager(context);
            if (tmpObj != null)
            {
                tmpCol = tmpObj.GetHmiObjectCollection();
            }
            return tmpCol;
        }

        //Some user control needs to handle the deivceTypeChanging.
        // In our case we clear the visible rows, set the new device in the data object
        // and rebuild the grid, keeping the first visible row if it is still present.
        private void HandleDeviceTypeChanging(object sender, DeviceTypeChangeEventArgs args)
        {
            // Runs only when the grid, its first body and the new device are all present. After
            // the rows are cleared, the device is swapped and the grid rebuilt, the grid scrolls
            // back to the saved top row if that row is not the default row and still exists. For
            // example, a row for an object that is also on the new device stays at the top;
            // otherwise the rebuilt position is kept.
            if (this.grid1 != null && this.grid1.Bodies[0] != null && args.DeviceHmiObject != null)
            {
                //first we have to save the identifier for the first visible row
                object identifier = this.grid1.Bodies[0].Rows.Count > 0 ? this.grid1.Bodies[0].Rows[0].Identifier : null;

                this.grid1.Bodies[0].ClearVisibleRows();

                //first we set the new device in our dataobject and than
                //we rebuild the grid to show all new values.
                this.SetDeviceOfDataObject(args.DeviceHmiObject);
                // Rebuilding the rows and caches makes the grid re-read the collection filtered
                // for the new device.
                this.grid1.Bodies[0].Rebuild(RebuildModes.Vertically | RebuildModes.RebuildCaches);

                // reset the location of start area ...
                if (identifier != AreaDescription.DefaultRow && this.grid1.Bodies[0].GridData.IndexFromRow(identifier) >= 0)
                {
                    this.grid1.Bodies[0].SetMostTopVisibleRow(identifier);
                }
            }
        }

        protected void SetDeviceOfDataObject(IHmiObject device)
        {
            // Goes through the body's current GridData; it does nothing while that is a bare
            // ViewData or has no collection.
            HmiObjectViewData tmpViewData = this.grid1.Bodies[0].GridData as HmiObjectViewData;
            if (tmpViewData != null && tmpViewData.Collection != null)
            {
                tmpViewData.Collection.MemberSelector.Device = device;
            }
        }
        #endregion//methods

        #region IUITypeEditorInPlace Members

        /// <summary>
        ///  Returns the value of the customised cell, may be overridden
        /// </summary>
        public override object Value
        {
            // Builds a new handle list from checkedValuesList on every read. The setter only
            // forwards to the base class and does not change the checks, which are loaded through
            // Start.
            get
            {
                return this.CheckedValuesListAsHandles(this.checkedValuesList);
            }
            set
            {
                base.Value = value;
            }
        }

        protected IList CheckedValuesListAsHandles(IList checkedValuesAsHmiObjects)
        {
            // Each element must be an IHmiObject. The handles keep the order of checkedValuesList.
            HmiObjectHandleList checkedValuesAsHandles = new HmiObjectHandleList();
            foreach (IHmiObject element in checkedValuesAsHmiObjects)
            {
                checkedValuesAsHandles.Add(element.Handle);
            }
            return checkedValuesAsHandles;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Grid events are unhooked while grid1 still exists, then help is unregistered from
            // the body, then the grid is disposed. The view data is disposed last, which also
            // removes its event handlers.
            if (disposing)
            {
                this.UnHookGridEvents();
                if (this.helpSupportGrid != null)
                {
                    this.UnregisterBodyHelpSupport(this.helpSupportGrid);
                    this.helpSupportGrid = null;
                }
                if (this.grid1 != null)
                {
                    this.grid1.Dispose();
                    this.grid1 = null;
                }
                if (this.viewData != null)
                {
                    this.DisposeViewData();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Read-only; SetAutotestID passes it to ControlID when the body handle is created.
        /// </summary>
        public string AutoTestID
        {
            get { return this.autoTestID; }
        }

        /// <summary>
        /// Builds the test info string for the selected cell: its column, its text, and, for rows
        /// below the top level, whether they are expanded. The text comes from the referring
        /// object's property converter, or else from the painter, falling back to the content's
        /// ToString when the painter gives "". Exceptions on the painter path are swallowed. With
        /// no selection all three parts are empty.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectEventArgs args)
        {
            IGrid grid = sender as IGrid;
            string selCol = "";
            string expandCollapseState = string.Empty;
            string val = "";
            if (args.SelectedAreas.Count > 0)
            {
                selCol = args.SelectedAreas[0].ColumnIdentifiers[0];
                object identifier = args.SelectedAreas[0].RowIdentifiers[0];

                // content of selected cell
                Cell sel = grid.Cells[selCol, identifier];
                if (sel != null && sel.CellData != null && sel.CellData.Content != null && sel.CellData.Content.ReferringObject != null)
                {
                    PropertyDescriptor propDesc =
                        TypeDescriptor.GetProperties(sel.CellData.Content.ReferringObject)[sel.CellData.Content.MemberName];
                    if (propDesc != null)
                    {
                        // The type converter gives the text the property grid would show, such as
                        // "True" for a checked boolean.
                        val = propDesc.Converter.ConvertToString(sel.CellData.Content.ReadAttribute());
                    }
                    else if (sel.Painter != null)
                    {
                        try
                        {
                            val = sel.Painter.ReadCellDataToString();
                            if (val == "")
                            {
                                object o = sel.CellData.Content.ReadAttribute();
                                if (o != null)
                                {
                                    val = o.ToString();
                                }
                            }
                        }
                        catch (Exception) { /*ignore*/}
                    }
                }

                // hierarchical level of selected row
                if (grid.Rows.Count > 0)
                {
                    Row tmpRow = grid.Rows[identifier];
                    // Top-level rows, and rows the grid does not find, leave the state empty.
                    if (tmpRow != null && grid.GridData.GetHierarchyLevel(identifier) > 0)
                    {
                        if (tmpRow.Expanded)
                        {
                            expandCollapseState = "Expanded";
                        }
                        else
                        {
                            expandCollapseState = "Collapsed";
                        }
                    }
                }
            }
            this.SetTestInfo(selCol, val, expandCollapseState);
        }

        /// <summary>
        /// Skips an empty ID and a grid without bodies.
        /// </summary>
        private void SetAutotestID(string autoTestID)
        {
            if (this.grid1 != null && this.grid1.Bodies.Count > 0 && autoTestID != string.Empty)
            {
                UI.ControlID.ControlID.SetID(this.grid1.Bodies[0].BaseControl.Handle, autoTestID);
            }
        }

        /// <summary>
        /// Reports the check column as an empty column name. The format is column + "#" + value +
        /// "|" + state; for example, a checked box on a top-level row gives "#True|", and a name
        /// cell showing Alarms gives "DisplayNameLocalized#Alarms|".
        /// </summary>
        protected virtual void SetTestInfo(string columnIdentifier, string val, string expandCollapseState)
        {
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                if (columnIdentifier == checkColumnIdentifier)
                {
                    columnIdentifier = "";
                }
                UI.ControlID.ControlID.SetTestInfo(this.grid1.Bodies[0].BaseControl.Handle, columnIdentifier + "#" + val + "|" + expandCollapseState);
            }
        }

        /// <summary>
        /// Removes the ID and test info keyed by the handle before that handle goes away.
        /// Grid_OnHandleCreated registers the ID again for a new handle.
        /// </summary>
        private void Grid_OnHandleDestroyed(object sender, EventArgs e)
        {
            if (this.grid1 != null && this.grid1.Bodies.Count > 0)
            {
                UI.ControlID.ControlID.RemoveID(this.grid1.Bodies[0].BaseControl.Handle);
                UI.ControlID.ControlID.RemoveTestInfo(this.grid1.Bodies[0].BaseControl.Handle);
            }
        }

        private void Grid_OnHandleCreated(object sender, EventArgs e)
        {
            this.SetAutotestID(this.AutoTestID);
        }

        /// <summary>
        /// Exposes the grid body as the editing control when one exists, and falls back to the base
        /// class otherwise.
        /// </summary>
        public override Control BaseControl
        {
            get
            {
                if (this.grid1 != null && this.grid1.Bodies.Count > 0)
                {
                    return this.grid1.Bodies[0] as Control;
                }
                return base.BaseControl;
            }
        }

        // attach help to grid body
        private void AttachHelpSupport(IGrid grid)
        {
            // Remembers the body for the help queries and registers this control as its help
            // object.
            if (grid != null)
            {
                this.helpSupportGrid = grid;
                this.RegisterBodyHelpSupport(this, grid);
            }
        }

        // --------------------------------------------------------------------

        #region IHelpSupport Members

        protected void RegisterBodyHelpSupport(object helpSupportBody, IGrid grid)
        {
            // Uses the help service from HelpIDResolver. The flag is set only when registration
            // actually happened, so a later call can retry if the service was missing.
            if (!this.bodyHelpSupportRegistered)
            {
                var hmiHelp = HelpIDResolver.GetInstance().IHelp;
                if (hmiHelp != null && helpSupportBody != null && grid != null)
                {
                    hmiHelp.RegisterHelpInterface(helpSupportBody, grid.BaseControl);
                    this.bodyHelpSupportRegistered = true;
                }
            }
        }

        protected void UnregisterBodyHelpSupport(IGrid grid)
        {
            // The flag is cleared even when the help service is unavailable, so a later register
            // call starts afresh.
            if (this.bodyHelpSupportRegistered)
            {
                var hmiHelp = HelpIDResolver.GetInstance().IHelp;
                if (hmiHelp != null && grid != null)
                {
                    hmiHelp.UnregisterHelp(grid.BaseControl);
                }
            }
            this.bodyHelpSupportRegistered = false;
        }
        //IHmiHelpObjectSupport Members
        public HelpSupportType GetSupportType()
        {
            // Always reports the WPL kind of help support.
            return HelpSupportType.WPL;
        }

        /// <summary>
        /// ptMouse is in screen coordinates and is converted to the body's client coordinates
        /// before hit-testing. It returns null away from any cell. The default row gives a fixed
        /// key. For an HmiObject, the key is the full type name of its base object plus "_" plus
        /// the member name, or plus the object's Name when the member name is empty. Other objects
        /// use their own type name plus "_" plus the member name.
        /// </summary>
        public virtual string GetHelpKey(object sender, System.Drawing.Point ptMouse)
        {
            string retVal = null;
            if (this.helpSupportGrid != null)
            {        // => mouse after MouseHover
                System.Drawing.Point localPtMouse = this.helpSupportGrid.BaseControl.PointToClient(ptMouse);

                Cell retCell = this.helpSupportGrid.HitTest(localPtMouse);
                if (retCell != null)
                {    // mouse is over cell
                    if (retCell.AssociatedRow.Identifier == AreaDescription.DefaultRow)
                    {    // mouse is over default row
                        retVal = "FRAMEWORK_GRID_DEFAULTROW";
                    }
                    else
                    {    // mouse is over normal cell
                        CellDescription cellData = retCell.CellData;
                        if (cellData != null)
                        {
                            ObjectAttribute hmiObjectAttr = cellData.Content;
                            if (hmiObjectAttr != null)
                            {
                                string hmiObjectAttrName = hmiObjectAttr.MemberName;
                                IHmiObject retCellObject = hmiObjectAttr.ReferringObject as IHmiObject;
                                if (retCellObject != null)
                                {
                                    retCellObject = retCellObject.BaseHmiObject;
                                    string nameOfType = retCellObject.GetType().ToString();
                                    if ((hmiObjectAttrName == null) || (string.Empty == hmiObjectAttrName))
                                    {
                                        retVal = nameOfType + "_" + retCellObject.Name; // e.g. "Cluster_Cluster"
                                    }
                                    else
                                    {
                                        retVal = nameOfType + "_" + hmiObjectAttrName; // e.g. "TextConfigValue-CellObject_AlarmTextId"
                                    }
                                }
                                else
                                {// not an HmiObject, e.g. MsgConfigEntry
                                    retVal = hmiObjectAttr.ReferringObject.GetType().ToString() + "_" + hmiObjectAttrName;
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Over the name column it returns that cell's content as text. Over any other cell it
        /// returns the DisplayNameLocalized of the row's base object. Away from a cell it returns
        /// null.
        /// </summary>
        public virtual string GetHelpString(object sender, System.Drawing.Point ptMouse)
        {
            string retVal = null;
            if (this.helpSupportGrid != null)
            {        // => mouse after MouseHover
                System.Drawing.Point localPtMouse = this.helpSupportGrid.BaseControl.PointToClient(ptMouse);

                Cell retCell = this.helpSupportGrid.HitTest(localPtMouse);
                if (retCell != null)
                {    // mouse is over cell
                    CellDescription cellData = retCell.CellData;
                    if (cellData != null)
                    {
                        ObjectAttribute hmiObjectAttr = cellData.Content;
                        if (hmiObjectAttr != null)
                        {
                            if (hmiObjectAttr.MemberName == NameColumnIdentifier)
                            {
                                retVal = hmiObjectAttr.ReadAttribute().ToString();
                            }
                            else
                            {
                                IHmiObject retCellObject = hmiObjectAttr.ReferringObject as IHmiObject;
                                if (retCellObject != null)
                                {
                                    retCellObject = retCellObject.BaseHmiObject;
                                    retVal = retCellObject.DisplayNameLocalized;
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        public string HelpFile(object sender)
        {
            // no matching special help file, selected by framework -> see HelpPlugIn.csproj
            return null;
        }

        public string GetActualValue(object sender, string key)
        {
            // no help provider in use -> not supported
            return null;
        }

        /// <summary>
        /// Returns the rectangle of the first cell in the last area of a single-cell selection, in
        /// the body's coordinates. Without such a selection, or when the column is not visible or
        /// the row is not found, it returns Rectangle.Empty. A width or height of -1 is replaced by
        /// the grid defaults; for example, XOffset 150 with width -1 and ColumnWidth 50, and
        /// YOffset 20 with height 20, give (150, 20, 50, 20).
        /// </summary>
        public System.Drawing.Rectangle GetHelpObjectRectangle(object sender)
        {
            Rectangle rect = Rectangle.Empty;
            if (this.helpSupportGrid != null)
            {
                Selection sel = this.helpSupportGrid.Selection;
                if (sel != null && sel.IsSingleCellSelectionArea)
                {
                    AreaDescription selArea = sel.Last;
                    if (selArea != null)
                    {
                        IAreaData areaData = this.helpSupportGrid.GridData.RetrieveAreaData(selArea);
                        if (areaData != null)
                        {
                            foreach (string col in selArea.ColumnIdentifiers)
                            {
                                foreach (object row in selArea.RowIdentifiers)
                                {
                                    object currentValue = areaData[col, row];
                                    int x, y, width, height;

                                    Column gridColumn = this.helpSupportGrid.VisibleColumns[col];
                                    if (gridColumn == null)
                                    {
                                        // Breaking here leaves the inner loop with rect still
                                        // empty, and the outer break then ends the search.
                                        break;
                                    }
                                    else
                                    {
                                        x = gridColumn.XOffset;
                                        width = gridColumn.Width;
                                    }

                                    Row gridRow = this.helpSupportGrid.Rows[row];
                                    if (gridRow == null)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        y = gridRow.YOffset;
                                        height = gridRow.Height;
                                    }

                                    if (width == -1) { width = this.helpSupportGrid.ColumnWidth; }
                                    if (height == -1) { height = this.helpSupportGrid.RowHeight; }

                                    rect = new Rectangle(x, y, width, height);
                                    // Only the first cell of the area is measured, so both loops
                                    // stop after one pass.
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return rect;
        }

        #endregion

    }
}
