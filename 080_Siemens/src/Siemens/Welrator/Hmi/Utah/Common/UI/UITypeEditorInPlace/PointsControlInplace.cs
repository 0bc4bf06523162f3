using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.ViewInformation;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Button = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button;
using ResourceManager = System.Resources.ResourceManager;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// This control is used to show the free points in a list view, so that users can modify each point directly through the list view.
	/// </summary>  
    public class PointsControlInplace : TemplateUIEditorControl, ICommandTarget
    {
        #region Fields
        private System.ComponentModel.Container components;
        private Grid grid;
        private Button AddPoint;
        private Button ClearPoint;


        private BodyData viewData;
        private UtahGridAdapter gridAdapter;

        private ResourceManager resmanager = null;

        readonly string[] columnIdents = { "PosX", "PosY" };
        
        private bool hack_disableButtonUpdate = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructors
        /// </summary>
        public PointsControlInplace():base()
        {
            InitializeComponent(); 
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Bool value to set disposing or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers were attached to body 0 in DoGridSetup and are detached here so the
                // body no longer calls into this disposed control.
                if (grid.Bodies[0] != null)
                {
                  grid.Bodies[0].SelectEvent -= new SelectEventHandler(OnPointSelected);
                  grid.Bodies[0].RowInsertedEvent -= new RowInsertedEventHandler(OnPointInserted);
                }
                if (components != null)
               {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the transaction host.
        /// </summary>
        private ITransactionHost TransactionHost
        {
            get;
            set;
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Designer supported: this method initializes the components and apperances of this control.
        /// </summary>
        private void InitializeComponent()
        {
            resmanager = new ResourceManager(typeof(PointsControlInplace));
            this.grid = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid();
            this.AddPoint = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.ClearPoint = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.AddPoint.FlatStyle = FlatStyle.Flat;
            this.AddPoint.Image = (System.Drawing.Image)(resmanager.GetObject("AddPoint.Image"));
            this.AddPoint.Location = new System.Drawing.Point(195, 20);
            this.AddPoint.Name = "Add";
            this.AddPoint.Size = new System.Drawing.Size(22, 22);
            this.AddPoint.TabIndex = 11;
            this.AddPoint.Text = "";
            this.AddPoint.Click += new EventHandler(AddPoint_Click);
            this.ClearPoint.FlatStyle = FlatStyle.Flat;
            this.ClearPoint.Image = (System.Drawing.Image)(resmanager.GetObject("ClearPoint.Image"));
            this.ClearPoint.Location = new System.Drawing.Point(195, 45);
            this.ClearPoint.Name = "Clear";
            this.ClearPoint.Size = new System.Drawing.Size(22, 22);
            this.ClearPoint.TabIndex = 11;
            this.ClearPoint.Text = "";
            this.ClearPoint.Click += new EventHandler(ClearPoint_Click);
            this.SuspendLayout();
            this.grid.ColumnWidth = 50;
            this.grid.GridData=null;
            this.grid.Name = "grid";
            this.grid.RowHeight = 20;
            this.grid.ScrollerThickness = 16;
            this.grid.Dock = DockStyle.Left;
            this.grid.Size = new Size(190, 220);
            this.grid.StockLayout = StockLayout.TopColumnHeaderSingleBody;
            this.grid.Font = (Font)(resmanager.GetObject("GridFont"));

            this.Controls.AddRange(new Control[] { this.grid, this.AddPoint, this.ClearPoint });
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Add a row
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Events Arguments for mouse</param>
        private void AddPoint_Click(object sender, EventArgs e)
        {
            AddRow();
        }
        /// <summary>
        /// Clear the rows
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Events Arguments for mouse</param>
        private void ClearPoint_Click(object sender, EventArgs e)
        {
            DeleteSelectedRows();
        }
        /// <summary>
        /// Event handler of on the Grid point selected.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">Event arguments.</param>
        void OnPointSelected(object sender, SelectEventArgs args)
        {
            // A row insert raises RowInsertedEvent, which sets this flag; the next selection event
            // is then skipped once so the Clear button stays as AddRow left it, disabled, instead
            // of being re-evaluated for the new input row.
            if (hack_disableButtonUpdate == true)
            {
                hack_disableButtonUpdate = false;
                return;
            }
            //Clear point should be disabled if the grid only has 2 rows or less
            ClearPoint.Enabled = false;
            IBodyAccess bodyAccess = grid.Bodies;
            if (null == bodyAccess || bodyAccess.Count == 0 || bodyAccess[0] == null)
            {
                return;
            }
            IGrid body = bodyAccess[0];
            Selection selection = body.Selection;
            if (null == selection || (selection.Count <= 0 && null == selection.DefaultRowSelection))
            {
                //Clear point should be disabled if the grid only has 2 rows or less
                ClearPoint.Enabled = false;
                return;
            }
            var currentArea = selection.FirstSelectedAreaConsideringDefaultSelection;
            if (null == currentArea)
            {
                return;
            }
            // A click in the "Number" column selects whole rows, so the selection is widened to
            // the editable PosX/PosY columns of the same rows and Clear is enabled without the
            // two-row check.
            if (currentArea.ColumnIdentifiers[0] == "Number")
            {
                ClearPoint.Enabled = true;
                // A single row identifier is wrapped in a new one-element array; otherwise the
                // existing identifier array is passed as is.
                body.CreateSelection(columnIdents, (currentArea.RowIdentifiers.Length == 1 ? new object[] { currentArea.RowIdentifiers[0] } : (object[])currentArea.RowIdentifiers));
            }
            else
            {
                //Clear point should be disabled if the grid only has 2 rows or less
                int numberSelectedRows = currentArea.RowIdentifiers.Length;
                // Clear is allowed only if at least two rows survive. With 5 rows and 3 selected,
                // 5 - 3 = 2 keeps it enabled; with 4 selected, 5 - 4 = 1 disables it.
                if (numberSelectedRows <= 0 || body.GridData.GetRowCount() - numberSelectedRows < 2)
                {
                    //Clear point should be disabled if the grid only has 2 rows or less
                    ClearPoint.Enabled = false;
                }
                else
                {
                    ClearPoint.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Event handler of on the Grid point inserted.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">Event arguments.</param>
        void OnPointInserted(object sender, RowCountChangeEventArgs args)
        {
            hack_disableButtonUpdate = true;
        }


        /// <summary>
        /// Starts the point control inplace.
        /// </summary>
        /// <param name="typeContext">Context of the type.</param>
        /// <param name="context">Context of the instance.</param>
        /// <param name="value">Value of the object to edit.</param>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            // A null value leaves the control untouched; the base Start is not called either.
            if (null != value)
            {
                base.Start(typeContext, context, value);
                if (null != context && null != context.Parent)
                {
                    IContext oParent = context.Parent;
                }
                // The first Start builds the whole grid; later Starts only swap in new data and
                // rebuild the body, so event handlers and context menus are never attached twice.
                if (null == this.viewData)
                {
                    DoInitializeComponent();
                    DoInitializeViewData();
                    DoGridSetup();
                    DoOperation();
                }
                else
                {
                    this.viewData = new BodyData((PointsCollection)this.Value, this.typeContext);
                    // The new data is expected to hold only two points, so Clear starts disabled.
                    ClearPoint.Enabled = false; //The new data will have 2 points only, so the clear link should be disable
                    this.grid.Bodies[0].GridData = this.viewData;
                    if (null != this.typeContext)
                    {
                        this.grid.Bodies[0]?.Rebuild();
                    }
                }
            }
        }

        /// <summary>
        /// Do initialize the component.
        /// </summary>
        protected void DoInitializeComponent()
        {
            SuspendLayout();
            Controls.Remove(grid.BaseControl);
            Controls.Add(grid.BaseControl);
            ResumeLayout(false);
        }
        /// <summary>
        /// Do initialize the view data
        /// </summary>
        protected void DoInitializeViewData()
        {
            this.viewData = new BodyData((PointsCollection)this.Value, typeContext);
            this.grid.Bodies[0].GridData = this.viewData;
            ClearPoint.Enabled = false;
        }
        /// <summary>
        /// Do grid setup
        /// </summary>
        protected void DoGridSetup()
        {
            this.grid.Bodies[0].BackColor = Color.White; 
            this.grid.Bodies[0].DefaultInputRow = true;
            //the column header has only one row
            this.grid.ColumnHeaders[0].NumberOfRows = 1;
            ColumnDescription[] columnDescriptions = 
            {
                new ColumnDescription("Number", 40, true, false),
                new ColumnDescription("PosX", 65, true, false),
                new ColumnDescription("PosY", 85, true, false),
            };
            //don't allow sorting
            columnDescriptions[0].Sortable = false;
            columnDescriptions[1].Sortable = false;
            columnDescriptions[2].Sortable = false;
            
            // Each column is created non-sortable so row order keeps matching the point order.
            gridAdapter = new UtahGridAdapter(this.context, columnDescriptions, "ADA3DD23-71E2-4c9b-86E6-B185A1ECF552");
            gridAdapter.ColumnHiding = true;
            //The UtahGridAdapter supports the UI features implementing by IContextMenuResourceProvider and ContextMenuResourceProvider.
            gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
            gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.UserDefined;
            gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.UserDefined;
            GenerateGridContextMenus();

            // A missing type context gives no transaction host; such a host is handed to the grid
            // adapter, and DeleteSelectedRows then does nothing.
            TransactionHost = this.typeContext == null ? null : this.typeContext.GetService(typeof(ITransactionHost)) as ITransactionHost;
            //Setup grid when it finish to initialize.
            gridAdapter.Setup(this.grid, null, resmanager, HmiObjectHandle.Empty, TransactionHost);

            //Override the CopyPasteDragDrop support by its copy constructor
            CopyPasteDragDropSupport originalCopyPasteDragOrDropSupport = gridAdapter.ReproductionSupport;
            if(null!=originalCopyPasteDragOrDropSupport)
            {
                gridAdapter.ReproductionSupport = new PointsControlInplaceCopyPasteSupport(originalCopyPasteDragOrDropSupport);
            }
            // Column 0 ("Number") is locked against editing.
            this.grid.Bodies[0].Columns[0].Lock = true;
            this.grid.Bodies[0].SelectEvent += new SelectEventHandler(OnPointSelected);
            this.grid.Bodies[0].RowInsertedEvent += new RowInsertedEventHandler(OnPointInserted);
            this.grid.Bodies[0].AllowAutoFillout = false;
        }
        /// <summary>
        /// Do grid operation.
        /// </summary>
        protected void DoOperation()
        {
            this.grid.DoOperation();
        }

        /// <summary>
        /// Generate the grid context menus.
        /// </summary>
        private void GenerateGridContextMenus()
        {
            // Menus are added only when the adapter, its context and a body context menu exist.
            if(null == this.gridAdapter || null == this.gridAdapter.Context || null == this.gridAdapter.BodyContextMenu)
            {
                return;
            }
       
            IResourceManager resMsg = this.gridAdapter.Context.GetService(typeof(IResourceManager)) as IResourceManager;
            if(null != resMsg)
            {
                List<string> menuNames = new List<string>() { "Copy", "Paste", "Delete" };
                AddContextMenuItem(this.gridAdapter.BodyContextMenu, resMsg, menuNames);
            }
        }
        /// <summary>
        /// Add the specified menu item.
        /// </summary>
        /// <param name="contextMenuResource">Specified context menu resources.</param>
        /// <param name="resMsg">Specified resources manager.</param>
        /// <param name="menuNames">Specified menu name.</param>
        private void AddContextMenuItem(IContextMenuResource contextMenuResource, IResourceManager resMsg, IList<string> menuNames)
        {
            for (int i = 0; i < menuNames.Count; i++)
            {
                IMenuItemResource menuItemResource = resMsg.GetResource(menuNames[i], null) as IMenuItemResource;
                if(null != menuItemResource)
                {
                    // Each item is inserted at position 0, so the items end up in reverse list
                    // order: Delete, Paste, Copy. Names with no menu resource are skipped.
                    contextMenuResource.AddItem(menuItemResource, 0);
                }
            }
        }
        
        /// <summary>
        /// Delete selected rows.
        /// </summary>
        private void DeleteSelectedRows()
        {
            Selection selection = grid.Bodies[0].Selection;
            // Without a selection or a transaction host nothing is deleted, so every deletion goes
            // through an undoable transaction.
            if (null == selection || selection.selectionAreaList.Count <= 0 || null==this.TransactionHost)
            {
                return;
            }
            //Get the original points.
            IUtahSite hmiScreenItem = (this.ObjectInstance as IComponent)?.Site as IUtahSite;
            if (null == hmiScreenItem || hmiScreenItem.HmiObject is not IHmiScreenItem screenItem)
            {
                return;
            }
            PointsCollection values = null;
            Size size = Size.Empty;
            Point location = Point.Empty;
            IHmiObjectEvents oEvents = null;
            // All deletion steps run inside one designer transaction so a single undo restores the
            // removed points; it is committed only if no exception occurred, otherwise cancelled.
            using (DesignerTransaction transaction = TransactionHost.CreateTransaction(new MultiLanguageString("UndoRemovePoint", typeof(PointsControlInplace))))
            {
                bool success = true;
                try
                {
                    // Object events are suspended while the grid changes the points and always
                    // resumed in the finally block, even when the deletion throws.
                    if (screenItem.BaseHmiObject is IHmiObjectEvents oEvent)
                    {
                        oEvent.SuspendEvents();
                        oEvents = oEvent;
                    }

                    //Clone the original PointsCollection.
                    values = (PointsCollection)((PointsCollection)screenItem["Points"]).Clone();
                    size = (Size)screenItem["Size"];
                    location = (Point)screenItem["Location"];

                    this.grid.Invalidate();
                    //Delete the selected rows.
                    this.viewData.DeleteRows((object[])selection[0].RowIdentifiers);
                    this.grid.Bodies[0].Rebuild();
                    this.grid.Invalidate();

                    //Clear point should be disabled if the grid only has 2 rows or less
                    ClearPoint.Enabled = false;
                }
                catch (Exception)
                {
                    success = false;
                }
                finally
                {
                    if (null != oEvents)
                    {
                        oEvents.ResumeEvents();
                    }
                }
                //Update the hmiObject by user define call back.
                if (null != values)
                {
                    screenItem.CallOnObjectChange("Location", location);
                    screenItem.CallOnObjectChange("Size", size);
                    screenItem.CallOnObjectChange("Points", values);
                }
                if (success)
                {
                    transaction?.Commit();
                }
                else
                {
                    transaction?.Cancel();
                }
            }
        }
        /// <summary>
        /// AddRow
        /// </summary>
        private void AddRow()
        {
            //Get the original points.
            IUtahSite hmiScreenItem = (this.ObjectInstance as IComponent)?.Site as IUtahSite;
            if (null == hmiScreenItem || hmiScreenItem.HmiObject is not IHmiScreenItem screenItem)
            {
                return;
            }

            if (this.grid.Selection == null)
            {
                this.grid.ClearSelection();
            }
            PointsCollection values = null;
            Size size = Size.Empty;
            Point location = Point.Empty;
            IHmiObjectEvents oEvents = null;
            // Without a TransactionHost the row is added without a transaction; it is set
            // only in DoGridSetup, from the type context.
            using (DesignerTransaction transaction = this.TransactionHost?.CreateTransaction(new MultiLanguageString("UndoAddPoint", typeof(PointsControlInplace))))
            {
                bool success = true;
                try
                {
                    if (screenItem.BaseHmiObject is IHmiObjectEvents oEvent)
                    {
                        oEvent.SuspendEvents();
                        oEvents = oEvent;
                    }

                    //Clone the original PointsCollection.
                    values = (PointsCollection)((PointsCollection)screenItem["Points"]).Clone();
                    size = (Size)screenItem["Size"];
                    location = (Point)screenItem["Location"];

                    //Insert rows
                    gridAdapter.DoRowInsert();

                    ClearPoint.Enabled = false;
                    // Resets the flag that the insert event has just set, so the following
                    // selection event is evaluated normally.
                    hack_disableButtonUpdate = false;
                }
                catch (Exception)
                {
                    success = false;
                }
                finally
                {
                    if (null != oEvents)
                    {
                        oEvents.ResumeEvents();
                    }
                }
                //Update the hmiObject by user define call back.
                if (null != values)
                {
                    screenItem.CallOnObjectChange("Location", location);
                    screenItem.CallOnObjectChange("Size", size);
                    screenItem.CallOnObjectChange("Points", values);
                }
                if (success)
                {
                    transaction?.Commit();
                }
                else
                {
                    transaction?.Cancel();
                }
            }
        }

        /// <summary>
        /// Implement the ICommandTarget.OnCommand method
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="commandArgs">Command arguments.</param>
        /// <returns>True if handled else false.</returns>
        public virtual bool OnCommand(object sender, CommandArgs commandArgs)
        {

            // A null sender is never handled here and is not passed on to the adapter.
            if (null == sender)
            {
                return false;
            }
            bool handled = false;
            IMenuItemResource menuItem = sender as IMenuItemResource;

            switch (commandArgs.CommandID)
            {
                //handle the 'Add Variable' command from the toolbar or Table Menu.
                case "Project.AddInstance":
                    gridAdapter.DoRowInsert();
                    handled = true;
                    break;

                case "Edit.Delete.UpdateCommandUI":
                    // UpdateCommandUI cases cast the sender to a menu item and set its enabled
                    // state; they assume the sender is an IMenuItemResource.
                    menuItem.Enabled = true;
                    handled = true;
                    if (null == this.viewData)
                    {
                        menuItem.Enabled = false;
                        break;
                    }
                    //check that the current selection is valid
                    int rowCount = this.viewData.GetRowCount();
                    //if only two points remain, disable manual deletion of rows, because in these cases,
                    //the free points connection would be deleted as well, because it's not possible to create a connection
                    //with only one point left.
                    if (rowCount <= 2)
                    {
                        menuItem.Enabled = false;
                    }
                    else
                    {
                        Selection currentSelection = this.grid.Bodies[0].Selection;
                        // Deleting more than rowCount - 2 rows would leave fewer than two points.
                        // With 6 rows, selecting 5 disables Delete, because 5 > 4.
                        if (null != currentSelection && currentSelection.Count > 0 &&
                            ((object[])currentSelection[0].RowIdentifiers).Count() > rowCount - 2)
                        {
                            //if we want to delete all but one, prohibit it and disable the function
                            menuItem.Enabled = false;
                        }
                    }
                    break;

                case "Edit.Copy.UpdateCommandUI":
                    menuItem.Enabled = true;
                    handled = true;
                    break;

                // Cut is always shown disabled, and the Cut command is swallowed without action so
                // the adapter cannot remove rows past the two-point limit.
                case "Edit.Cut.UpdateCommandUI":
                    menuItem.Enabled = false;
                    handled = true;
                    break;


                case "Edit.Delete":
                    DeleteSelectedRows();
                    handled = true;
                    break;

                case "Edit.Cut":
                    handled = true;
                    break;
            }
            // Commands not handled here fall through to the grid adapter.
            if (!handled && null != gridAdapter)
            {
                handled = gridAdapter.OnCommand(sender, commandArgs);
            }
            return handled;
        }
        #endregion
}
}
