/*
 * A Windows Forms in-place editor control that lists the multiplex entries under a parent HMI
 * object in a grid with ListIndex and HmiTag columns. The first Start call builds the grid layout,
 * binds a MultiplexEntryViewData to the grid body, sets up a UtahGridAdapter whose reproduction
 * support is wrapped in a MultiplexListSupport, and runs the grid's initial operation. Later Start
 * calls only point the view data at the current instance's handle and rebuild the body. Commands
 * are forwarded to the grid adapter, and a CultureChanged subscription releases cached localized
 * resources until Dispose removes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using static Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Column;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// UITypeEditor for the 'MultiplexList'.
    /// </summary>
	public class MultiplexList : TemplateUIEditorControl, ICommandTarget
    {
        #region Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// The grid control.
        /// </summary>
		private Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid grid;
	
		/// <summary>
		/// An instance of MultiplexEntryViewData, which is storing the
		/// data required to construct table.
		/// </summary>
        private MultiplexEntryViewData viewData = null;

        /// <summary>
        /// The grid adapter.
        /// </summary>
		private UtahGridAdapter gridAdapter;
	
		/// <summary>
		/// An instance for accessing repository.
		/// </summary>
		private IHmiObjects baseManager = null;

		/// <summary>
		/// The resource manager from which all localized resources, like 
		/// captions and error messages will be loaded.
		/// </summary>
		private System.Resources.ResourceManager viewResourceManager;

		/// <summary>
		/// The event manager, where culture changed, is registered.
		/// </summary>
		private IEventManager eventManager = null;

        #endregion Fields

        #region Constructors

		/// <summary>
		/// A default constructor, which is required since this is a UI control.
		/// </summary>
		public MultiplexList()
		{
			// The resource manager is keyed on the runtime type, so a subclass would look up
			// resources under its own full type name and assembly.
			System.Type type = this.GetType();
			if (type != null)
			{
				viewResourceManager = new System.Resources.ResourceManager(type.FullName, type.Assembly);
			}

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        #endregion Constructors

        #region Methods

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed cleanup runs only when disposing is true; removing the CultureChanged
			// handler drops the event manager's reference to this control so OnCultureChanged is
			// no longer called after disposal.
			if( disposing )
			{
				if (eventManager != null)
				{
					IEvent @event = eventManager["CultureChanged"];
					if (@event != null)
					{

						// A new delegate for the same method and instance compares equal to the
						// one added in Start, so this removes that subscription.
						@event.Targets -= new HmiObjectEventHandler(OnCultureChanged);
					}
					eventManager = null;
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base dispose runs in both the disposing and the non-disposing path.
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MultiplexList));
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
            this.grid.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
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
            this.grid.MarginColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(243)))), ((int)(((byte)(233)))));
            this.grid.MarginColorFollowsNeighbor = false;
            this.grid.MarginGrid = true;
            this.grid.Name = "grid";
            this.grid.RightMouseButtonSelect = true;
            this.grid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grid.RightToLeft")));
            this.grid.RowHeight = 20;
            this.grid.ScrollerThickness = 16;
            this.grid.SelectionInProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.grid.SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode.MultipleCell;
            this.grid.Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
            this.grid.StockLayout = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.StockLayout.TopColumnHeaderLeftRowHeaderSingleBody;
            this.grid.TabIndex = ((int)(resources.GetObject("grid.TabIndex")));
            this.grid.Visible = ((bool)(resources.GetObject("grid.Visible")));
            // 
            // MultiplexList
            //             
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
            this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.grid});
            this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "MultiplexList";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.TabIndex = ((int)(resources.GetObject("$this.TabIndex")));
            this.Visible = ((bool)(resources.GetObject("$this.Visible")));
            this.ResumeLayout(false);
		}
		#endregion

        #region Context
        /// <summary>
        /// Starts the <see cref="MultiplexList"/> with the specified
        /// context and value.
        /// </summary>
        /// <param name="typeContext">The type descriptor context.</param>
        /// <param name="context">A context providing repository access.</param>
        /// <param name="value">The value to start the designer with.</param>
        public override void Start(System.ComponentModel.ITypeDescriptorContext typeContext, IContext context, object value)
        {
            base.Start(typeContext, context, value);

            // The subscription is made at most once per control, because eventManager stays set
            // after the first successful lookup; the service is taken from the parent context, not
            // from context itself.
            if ((eventManager == null) &&
                (context != null) && (context.Parent != null))
            {
                IContext parentContext = context.Parent as IContext;
                this.eventManager = parentContext.GetService(typeof(IEventManager)) as IEventManager;
                if (eventManager != null)
                {
                    eventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
                }
            }

			// A null viewData marks the first Start; DoInitializeViewData must run before
			// DoGridSetup, which builds the column descriptions from viewData's columns.
			if (this.viewData == null)
			{
                DoInitializeComponent();
                DoInitializeViewData();
                DoGridSetup();
                DoOperation();
			}
            //Update parent if update has been invoked
            //and parent is available
			else if ((this.typeContext != null) &&
				(this.typeContext.Instance is IHmiObject))
			{
                // The Parent setter updates the parent filter, and the device filters when the
                // device number differs, and does nothing if the handle is unchanged; the cells
                // are then cleared and the first body rebuilt to show the new parent's entries.
                viewData.Parent = (this.typeContext.Instance as IHmiObject).Handle;

                if ((this.grid != null) && (this.grid.Bodies[0] != null))
                {
                    viewData.ClearCells();
                    (this.grid.Bodies[0] as IGridOperation).Rebuild();
                }
			}

            // This runs after both branches, so the reproduction support holds the current parent;
            // on the first Start it repeats the assignment made in DoGridSetup.
            if ((this.gridAdapter != null) &&
                (this.gridAdapter.ReproductionSupport != null))
            {
                this.gridAdapter.ReproductionSupport.Parent = viewData.Parent;
            }
        }

		/// <summary>
		/// Event handler for culture changed notification.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The HmiObjectEventArgs object.</param>
		protected virtual void OnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			// Releasing the cached resource sets makes the next lookup load the resources for the
			// new culture.
			if(viewResourceManager != null)
			{
				viewResourceManager.ReleaseAllResources();
			}
		}

        #endregion Context

        #region Handling of ICommandTarget

        /// <summary>
        /// Processes commands sent from the command bar and the context menu.
        /// </summary>
        /// <param name="sender">The command's sender object.</param>
        /// <param name="cmdArgs">Event arguments for the command.</param>
        /// <returns>True, if the command was handled by this command target;
        /// false, otherwise.</returns>
        public bool OnCommand(object sender, CommandArgs cmdArgs)
        {
            // The command counts as unhandled when there is no adapter or it is not an
            // ICommandTarget; otherwise the adapter's answer is returned.
            bool handled = false;

            ICommandTarget gridAdapterAsCommandTarget = this.gridAdapter as ICommandTarget;
            if(gridAdapterAsCommandTarget != null)
            {
                handled = gridAdapterAsCommandTarget.OnCommand(sender, cmdArgs);
            }

            return handled;
        }
        #endregion

        #region Private Helpers
        /// <summary>
		/// Initializes the designer.
		/// </summary>
		protected void DoInitializeComponent()
		{
			if (grid != null)
			{
				SuspendLayout();

				this.Controls.Remove(grid.BaseControl);
				this.Controls.Add(grid.BaseControl);

				ResumeLayout(false);
			}
		}

		/// <summary>
		/// Initializes the in-place view data.
		/// </summary>
		protected void DoInitializeViewData()
		{
			// Without a context or an IManagerHost service, baseManager keeps its previous value;
			// the manager found here is also handed to gridAdapter.Setup.
			if (context != null)
			{
				IManagerHost host = context.GetService(typeof(IManagerHost)) as IManagerHost;
				if (host != null)
				{
					baseManager = host[TypeResolver.MultiplexEntry];
				}
			}

			// When the edited instance is not an IHmiObject, the view data is created for the
			// empty handle.
			HmiObjectHandle parent = HmiObjectHandle.Empty;

			if ((typeContext != null) && (typeContext.Instance is IHmiObject))
			{
				parent = (typeContext.Instance as IHmiObject).Handle;
			}

			// The view data asks the manager for the parent's collection and then sorts its
			// members by ListIndex ascending.
			viewData = new MultiplexEntryViewData(baseManager, parent, GetDefaultColumns());
			
			if(viewData != null)
			{
				// Only the first body is bound to the view data.
				grid.Bodies[0].GridData = viewData;
			}
		}
		
		/// <summary>
		/// Does some general setup for the grid.
		/// </summary>
		protected void DoGridSetup()
		{
			if (grid != null)
			{
				grid.Bodies[0].BackColor = Color.White;
				// The body gets an input row even though the designer turned it off on the grid as
				// a whole.
				grid.Bodies[0].DefaultInputRow = true;

				grid.ColumnHeaders[0].NumberOfRows = 1;
				grid.RowHeaders[0].Columns[0].Width = 10;

                if(viewData != null)
                {
                    // One description per view data column, in ColumnIdentifiers order; with the
                    // default columns, entry 0 is ListIndex, width 50, sortable ascending, and
                    // entry 1 is HmiTag, width 140.
                    ColumnDescription[] columns = new ColumnDescription[viewData.Columns.Count];
                    for (int i = 0; i < viewData.Columns.Count; i++)
                    {
                        HmiObjectColumn column = viewData.Columns[viewData.ColumnIdentifiers[i]] as HmiObjectColumn;
                        columns[i] = new ColumnDescription(column.ColumnIdentifier, column.Width);

                        if(column.ColumnIdentifier == "ListIndex")
                        {
                            columns[i].Sortable = true;
                            columns[i].SortOrder = ColumnSortOrder.Ascending;
                        }
                    }

                    // The adapter is built from the column descriptions made above, so it must
                    // come after that loop.
                    gridAdapter =
                        new UtahGridAdapter(context,
                                            columns,
                                            "3DF74D6F-5686-4fb9-97EA-7DDF04779A42",
                                            (Type)null,
                                            true);

                    if(gridAdapter != null)
                    {
                        // The column header, row header and body context menus all use the default
                        // mode.
                        gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
                        gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
                        gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;

                        // The transaction host is null when there is no type descriptor context or
                        // it offers no such service.
                        ITransactionHost transactionHost = 
                            (typeContext != null) ? typeContext.GetService(typeof(ITransactionHost)) as ITransactionHost : null;

                        // Setup is given the empty handle as its parent; the real parent is set on
                        // the reproduction support just below.
                        gridAdapter.Setup(grid,
                                           baseManager,
                                           viewResourceManager,
                                           HmiObjectHandle.Empty,
                                           transactionHost);

                        // The adapter's own reproduction support is wrapped in a
                        // MultiplexListSupport that replaces it and is given the same parent as
                        // the view data.
                        CopyPasteDragDropSupport dq = gridAdapter.ReproductionSupport;
                        if(dq != null)
                        {
                            gridAdapter.ReproductionSupport = new MultiplexListSupport(dq);
                            gridAdapter.ReproductionSupport.Parent = viewData.Parent;
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Does some initial operation.
		/// </summary>
		protected void DoOperation()
		{
			// This runs last in the first Start, after the view data and the adapter are attached
			// to the grid.
			if (grid != null)
			{
				grid.DoOperation();
			}
		}
        /// <summary>
        /// Gets the default columns.
        /// </summary>
        /// <returns>The column descriptions.</returns>
        private HmiObjectColumn[] GetDefaultColumns()
        {
            // The identifiers must match the "ListIndex" check in DoGridSetup, and the widths 50
            // and 140 become the widths of the grid's column descriptions.
            HmiObjectColumn[] columns =
              new HmiObjectColumn[] 
            {
                new HmiObjectColumn("ListIndex",
                                    "ListIndex",
                                    (ItemHashtable)null,
                                    (string)null,
                                    50),
                new HmiObjectColumn("HmiTag",
                                    "HmiTag",
                                    (ItemHashtable)null,
                                    (string)null,
                                    140)
            };
            
            return columns;
        }

        #endregion Private Helpers

        #endregion Methods
    }
}
