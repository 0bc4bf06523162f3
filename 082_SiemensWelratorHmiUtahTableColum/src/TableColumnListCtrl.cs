/*
 * Edits a list of table-column handles that belong to one parent screen item, shown as rows in a
 * grid. Start stores the incoming value and registers for culture, selection and object-manager
 * events once. On the first pass it builds the view data, grid adapter and grid layout. On later
 * passes it rebinds only when the parent item has changed. Object-manager notifications rebuild
 * the grid and call RaiseEvent, which recomputes Value and raises value-changed except while Start
 * runs or a raise is already in progress. Reaching the column limit turns off the grid's input row
 * and some context-menu commands, and Dispose unhooks every handler it added.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Resources;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Tag;
using ResourceManager = System.Resources.ResourceManager;
using SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
	/// <summary>
	/// Summary description for TableColumnListCtrl.
	/// </summary>
	public class TableColumnListCtrl : TemplateUIEditorControl, ICommandTarget
	{
		/// <summary>
		/// Last list count seen by HasValueChanged; -1 means it has not run yet, so the first Start
		/// is always treated as a change.
		/// </summary>
		private int oldCount = -1;
		/// <summary>
		/// Cached column limit; -1 forces MaxNumOfColumns to query the manager again.
		/// </summary>
		private int maxNumOfColumns = -1;
		/// <summary>
		/// Device proxy the cached limit was computed for; a different proxy invalidates the cache.
		/// </summary>
		private IHmiDeviceProxy currentDevice;
		private Container components;
		/// <summary>
		/// Backing list for Value; the setter replaces non-list input with an empty handle list.
		/// </summary>
		private IList selValue;
		/// <summary>
		/// Type descriptor context kept from Start; GetTableColumnList reads the edited property
		/// through it when betterTableColumnHandling is on.
		/// </summary>
		private ITypeDescriptorContext typeDesc;
		// EventHandler for ValueChangedEvent from container for Array of Strings
		private SelectEventHandler selectedEventHandler = null;
		/// <summary>
		/// Filled lazily by the ManagerHost property from the context's services.
		/// </summary>
		private IManagerHost managerHost = null;
		/// <summary>
		/// Non-null only while the four object-manager handlers are subscribed; Dispose uses it to
		/// know what to unhook.
		/// </summary>
		private IHmiObjectManagerEvents tableColumnEventManager = null;
		/// <summary>
		/// Identifier of the first column in the first selected area, updated on each non-empty
		/// selection.
		/// </summary>
		private string oldColumnIdentifier = String.Empty;
		/// <summary>
		/// True for the whole of Start, so that RaiseEvent neither recomputes Value nor raises
		/// value-changed during setup.
		/// </summary>
		private bool startFlag = true;
		private Grid grid = null;
		private IHmiObject parentScreenItem = null;
		private TableColumnListViewData viewData = null;
		private UtahGridAdapter gridAdapter = null;
		/// <summary>
		/// Cached manager for table-column objects, resolved on first use by the TableColumnManager
		/// property.
		/// </summary>
		private IHmiObjects tableColumnManager = null;
		/// <summary>
		/// Cached parent handle; while Empty, each read of ParentScreen resolves it again.
		/// </summary>
		private HmiObjectHandle parentScreen = HmiObjectHandle.Empty;
		/// <summary>
		/// Resources named after the runtime type; OnCultureChanged releases them so the next
		/// lookups load the new culture.
		/// </summary>
		private ResourceManager viewResourceManager = null;
		/// <summary>
		/// Non-null only after the CultureChanged handler has been attached.
		/// </summary>
		private IEventManager eventManager = null;
		/// <summary>
		/// Mirrors the body's DefaultInputRow, which DoGridSetup turns on, so
		/// OnGridVerticallyRebuild only writes the layout on a real transition.
		/// </summary>
		private bool enabledInputRow = true;
		/// <summary>
		/// Chooses the source of the column list: the edited property's own value when true, the
		/// parent's forward references when false.
		/// </summary>
		private bool betterTableColumnHandling = false;
		/// <summary>
		/// Re-entrancy guard for RaiseEvent; a value-changed handler that triggers another object
		/// event will not raise again.
		/// </summary>
		private bool runEvent = false;
    
		public TableColumnListCtrl(bool betterTableColumnHandling) : base() 
		{
			// GetType returns the runtime type, so a derived class loads resources under its own
			// full name.
			this.betterTableColumnHandling = betterTableColumnHandling;
			Type type = GetType(); 
			if (type != null)
			{
				viewResourceManager = new ResourceManager(
					type.FullName, type.Assembly);
			}

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();            
		}
    
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Handlers are removed before their sources are disposed, so no callback reaches a
			// half-disposed control.
			if( disposing )
			{
				if (eventManager != null)
				{
					IEvent cultureChanged = eventManager["CultureChanged"];
					if (cultureChanged != null)
					{
						cultureChanged.Targets -= new HmiObjectEventHandler(OnCultureChanged);
					}
					eventManager = null;
				}
				if( tableColumnEventManager != null )
				{
					// unregister event handler
					tableColumnEventManager.ObjectCreatedEvent  	-= new HmiObjectEventHandler(OnObjectCreated);
					tableColumnEventManager.ObjectChangedEvent 		-= new ObjectChangedEventHandler(OnObjectChanged);    
					tableColumnEventManager.ObjectDeletedEvent  	-= new HmiObjectEventHandler(OnObjectDeleted); 
					tableColumnEventManager.ObjectRenamedEvent  	-= new ObjectRenamedEventHandler(OnObjectRenamed);
					tableColumnEventManager = null;
				}
				if( viewData != null )
				{
					viewData.Dispose();
					viewData = null;
				}
				if( gridAdapter != null )
				{
					gridAdapter.ContextMenuActivateEvent -= new UtahGridAdapter.ContextMenuActivateEventHandler(OnGridContextMenuActivate);
					gridAdapter.Dispose();
					gridAdapter = null;
				}
				if (grid != null)
				{
					((IGridOperation)grid.Bodies[0]).VerticallyRebuiltEvent -= new VerticallyRebuiltEventHandler(OnGridVerticallyRebuild);
					if (selectedEventHandler != null)
					{
						((IGridSelection)grid.Bodies[0]).SelectEvent -= selectedEventHandler;
						selectedEventHandler = null;
					}
					grid.Dispose();
				}
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
    
		#region Component Designer generated code

		/// <summary>
		/// Creates the grid with its layout values from the type's resources; Start later re-adds
		/// it and binds data to its first body.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(TableColumnListCtrl));
			this.grid = new Grid();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.AccessibleDescription = (string)(resources.GetObject("grid.AccessibleDescription"));
			this.grid.AccessibleName = (string)(resources.GetObject("grid.AccessibleName"));
			this.grid.AllowSelection = true;
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grid.Anchor")));
			this.grid.AutoScroll = ((bool)(resources.GetObject("grid.AutoScroll")));
			this.grid.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("grid.AutoScrollMargin")));
			this.grid.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("grid.AutoScrollMinSize")));
			this.grid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grid.BackgroundImage")));
			this.grid.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(211)), ((System.Byte)(211)), ((System.Byte)(211)));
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
			this.grid.MarginColor = System.Drawing.Color.FromArgb(((System.Byte)(247)), ((System.Byte)(243)), ((System.Byte)(233)));
			this.grid.MarginColorFollowsNeighbor = false;
			this.grid.MarginGrid = true;
			this.grid.Name = "grid";
			this.grid.RightMouseButtonSelect = true;
			this.grid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grid.RightToLeft")));
			this.grid.RowHeight = 20;
			this.grid.ScrollerThickness = 16;
			this.grid.SelectionInProgressColor = System.Drawing.Color.FromArgb(((System.Byte)(100)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(255)));
			this.grid.SelectionMode = SelectionMode.OneRange;
			this.grid.Size = ((System.Drawing.Size)(resources.GetObject("grid.Size")));
			this.grid.StockLayout = StockLayout.FullSurface;
			this.grid.TabIndex = ((int)(resources.GetObject("grid.TabIndex")));
			this.grid.Visible = ((bool)(resources.GetObject("grid.Visible")));
			// 
			// TableColumnListCtrl
			// 
			this.AccessibleDescription = (string)(resources.GetObject("$this.AccessibleDescription"));
			this.AccessibleName = (string)(resources.GetObject("$this.AccessibleName"));
			this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(
				 this.grid);
			this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "TableColumnListCtrl";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.TabIndex = ((int)(resources.GetObject("$this.TabIndex")));
			this.Visible = ((bool)(resources.GetObject("$this.Visible")));
			this.ResumeLayout(false);
		}
		#endregion
    
		public override object Value
		{
			get
			{
				// Returns null until the setter or Start has assigned a value.
				return selValue;
			}
			set
			{
				// A null or non-list value becomes an empty handle list, so after any assignment
				// the getter never returns null.
				if (value is IList)
				{
					selValue = (IList)value;
				}
				else
				{
					selValue = new HmiObjectHandleList();
				}
			}
		}

		/// <summary>
		/// Runs each time the editor opens. Registrations happen only once, and a full setup or
		/// rebind happens only when HasValueChanged reports a change.
		/// </summary>
		public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
		{
			startFlag = true;
			base.Start(typeContext, context, value);
			typeDesc = typeContext;
			if (!(value is IList))
			{
				Value = new System.Collections.ArrayList();
			}
			else
			{
				Value = (IList)value;
			}
			// The check uses the raw argument, so a non-list value arrives as null and always
			// counts as a change.
			if (!HasValueChanged(value as IList))
			{
				startFlag = false;
				return;
			}
			// The culture handler is attached once, from the parent context's event manager.
			if (eventManager == null && context != null && context.Parent != null)
			{
				IContext parentContext = context.Parent;
				eventManager = parentContext.GetService(typeof(IEventManager)) as IEventManager;
				eventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
			}
			if (selectedEventHandler == null)
			{
				// register event handler for Grid to Get Notice of Selection changes
				selectedEventHandler = new SelectEventHandler(OnGridSelection);
				if (grid != null)
				{
					((IGridSelection)grid.Bodies[0]).SelectEvent += selectedEventHandler;
				}
			}
			// With no table-column manager available nothing else can be set up, so the method
			// stops before building any view data.
			if( tableColumnEventManager == null )
			{
				tableColumnEventManager	= ManagerHost[TypeResolver.TableColumn] as IHmiObjectManagerEvents;
				if( tableColumnEventManager != null )
				{
					// register event handler
					tableColumnEventManager.ObjectCreatedEvent   	+= new HmiObjectEventHandler(OnObjectCreated);
					tableColumnEventManager.ObjectChangedEvent		+= new ObjectChangedEventHandler(OnObjectChanged);    
					tableColumnEventManager.ObjectDeletedEvent		+= new HmiObjectEventHandler(OnObjectDeleted); 
					tableColumnEventManager.ObjectRenamedEvent		+= new ObjectRenamedEventHandler(OnObjectRenamed);
				}
				else
				{
					// TableColumn Manager has to be registered
					return; // nothing to do
				}
			}
			// Order matters here: the grid control is placed first, and view data must exist
			// before DoGridSetup builds column descriptions from it. Only then does DoOperation
			// run.
			if (viewData == null)
			{
				// initialize first time
				DoInitializeComponent();
				DoInitializeViewData();
				DoGridSetup(false);
				DoOperation();
			}
			else
				if (this.typeContext != null)
			{
				// initialize viewdata
				this.ParentScreen = GetParentHandle(this.typeContext);
				if (!this.ParentScreen.Equals(viewData.Parent))
				{
					if (gridAdapter != null)
					{
						gridAdapter.Parent = this.ParentScreen;
						// replace old contextmenu by new contextmenu, in new context
						DisposeGridAdapter();
						DoGridSetup(true);
					}
					viewData.Parent = this.ParentScreen;
					viewData.MaxNumOfColumns = this.MaxNumOfColumns;
					if (grid != null && grid.Bodies[0] != null)
					{
						((IGridOperation)grid.Bodies[0]).Rebuild();
					}
				}
			}
			startFlag = false;
		}
    
		/// <summary>
		/// Event handler for Culture Changed
		/// </summary>
		protected virtual void OnCultureChanged(object sender, HmiObjectEventArgs args)
		{
			if (viewResourceManager != null)
			{
				viewResourceManager.ReleaseAllResources();
			}
		}

		/// <summary>
		/// Counts the columns under ParentScreen. If the count is at or above MaxNumOfColumns,
		/// Paste, AddInstance and Copy are disabled in the row-header and body menus only. Example:
		/// limit 8 with 8 existing columns disables them; with 7 nothing is changed.
		/// </summary>
		private void OnGridContextMenuActivate(object sender, UtahGridAdapter.ContextMenuActivateEventArgs args)
		{
			bool isMaxColumnExeded = false;
			// When the manager is missing or the parent is empty, the limit is treated as not
			// reached.
			if (this.TableColumnManager != null)
			{
				if (!this.ParentScreen.IsEmpty)
				{
					IHmiObjectMemberSelector selector = ParentSelector.Create(this.ParentScreen);
					if (((IHmiObjectManagerDataAccess)this.TableColumnManager).GetObjectCount(selector) >= this.MaxNumOfColumns)
					{
						isMaxColumnExeded = true;
					}
					else
					{
						isMaxColumnExeded = false; 
					}
				}
			}

			if (!isMaxColumnExeded)
				return;
			// disable copy, paste and new element in the context menu if MaxNumOfColumns is reached
			IContextMenuResource contextmenu = sender as IContextMenuResource;
			if (contextmenu == this.gridAdapter.RowHeaderContextMenu || contextmenu == this.gridAdapter.BodyContextMenu)
			{
				foreach (MenuItemX item in contextmenu.ListOfItems)
				{
					string commandID = item.CommandID;
					if (((commandID == "Edit.Paste") || (commandID == "Project.AddInstance") || (commandID == "Edit.Copy")))
					{
						item.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Does nothing while startFlag is set; otherwise it recomputes Value from the current
		/// column list and notifies listeners.
		/// </summary>
		private void RaiseEvent()
		{
			if (!this.runEvent)
			{
				this.runEvent = true;
				if (!startFlag)
				{
					this.Value = GetTableColumnList();
					base.RaiseValueChangedEvent(this,new EventArgs());            
				}
				this.runEvent = false;
			}
		}

		/// <summary>
		/// Walks the children of a structured tag in ascending SortIndex order and skips array
		/// members. It recurses into nested structures only when the top tag is internal. The first
		/// leaf becomes this column's Tag, and each further leaf creates a new column with the same
		/// parent, name and properties but its own Tag. Example: children A, B, C give column.Tag =
		/// A plus new columns for B and C.
		/// </summary>
		private void ProcessColumnTag(HmiTableColumn column, IHmiTag hmiTag, ref bool firstSet)
		{
			IHmiObjects hmiTagManager = ((IHmiObject)hmiTag).Manager;
			IHmiObjectCollection collection = hmiTagManager.GetHmiObjectCollection(null,((IHmiObject)hmiTag).Handle, "SortIndex ASC");
			foreach (IHmiObject item in collection)
			{
				IHmiTag subTag = item.BaseHmiObject as IHmiTag;
				if (subTag != null && subTag.IsArray == false)
				{
					if (subTag.IsStructure && (hmiTag is IHmiTagInternal)) 
					{ 
						// firstSet is passed by reference so that across all nesting levels only
						// one leaf is assigned to the original column.
						ProcessColumnTag(column, subTag, ref firstSet);
					}
					else if (firstSet)
					{
						column.Tag = item.Handle;
						firstSet = false;
					}
					else
					{
						// set the properties at creation time, size is calculated each change
						// which is not needed durring an undo or redo
						IDictionary properties = ((IPropertyAccess)column)["Properties"] as IDictionary;
						if (properties != null)
						{
							properties["Tag"] = item.Handle;
						}
						this.TableColumnManager.CreateHmiObject(column.Parent, column.Name, properties);
					}
				}
			}
		}
		/// <summary>
		/// Name and SourceType changes only rebuild the grid. A Tag change that points to an
		/// internal structure with tag children is expanded into one column per leaf. Every change,
		/// whatever the property, ends in RaiseEvent.
		/// </summary>
		private void OnObjectChanged(object sender, ObjectChangedEventArgs args)
		{
			switch (args.PropertyName)
			{
				case "SourceType":
				case "Name":
				{
					RebuildGrid();
					break;
				}
				case "Tag":
				{
					HmiTableColumn column = ((HmiObjectEventArgs)args).Object.BaseHmiObject as HmiTableColumn;
					if (column != null)
					{
						IHmiObject tagObject = column.Tag.GetHmiBaseObject(context);
						if (tagObject != null)
						{
							IHmiTag hmiTag = tagObject.BaseHmiObject as IHmiTag;
							if (hmiTag != null && hmiTag.IsStructure && hmiTag is IHmiTagInternal)
							{
								IHmiBaseInfo baseInfo = hmiTag as IHmiBaseInfo;
								if (baseInfo != null && baseInfo.HasChildren(TypeResolver.Tag))
								{
									// only create new Table Columns outside of an undo or redo operation
									if (column.UndoState != UndoOperation.None)
									{
										// clear sub tags
										column.Tag = HmiObjectHandle.Empty;
									}
									else
									{
										// process Structure
										bool firstSet = true;
										ProcessColumnTag(column, hmiTag, ref firstSet);
									}
								}
							}
						}
					}
					RebuildGrid();
					break;
				}
			}
			RaiseEvent();
		}

		/// <summary>
		/// Clears the view data's cells before rebuilding the first body; it is skipped while no
		/// grid exists.
		/// </summary>
		private void RebuildGrid()
		{
			if (grid != null)
			{
				viewData.ClearCells();
				((IGridOperation)grid.Bodies[0]).Rebuild();
			}
		}
        
		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs args)
		{
			RaiseEvent();
		}
        
		/// <summary>
		/// The handle is removed from the view data before the rebuild, so the deleted column no
		/// longer appears as a row.
		/// </summary>
		private void OnObjectDeleted(object sender, HmiObjectEventArgs args)
		{
			if( grid != null )
			{
				if (args != null && !args.Handle.IsEmpty && viewData.TableColumns != null)
				{
					viewData.TableColumns.Remove(args.Handle);
				}
				viewData.ClearCells();
				((IGridOperation)grid.Bodies[0]).Rebuild();
			}
			RaiseEvent();
		}
        
		/// <summary>
		/// The grid is always rebuilt, but Value changes only for columns created under the parent
		/// item this editor shows. While parentScreenItem is still null, nothing is raised.
		/// </summary>
		private void OnObjectCreated(object sender, HmiObjectEventArgs args)
		{
			RebuildGrid();
			if (args != null && !args.Handle.IsEmpty)
			{
				HmiObjectHandle parent = args.Handle.GetHmiObject(this.TableColumnManager).Parent;
				if (parentScreenItem != null && parentScreenItem.Handle == parent)
				{
					RaiseEvent();
				}
			}
		}
        
		/// <summary>
		/// True unless the body's row count has reached MaxNumOfColumns. It defaults to true when
		/// the grid, body or rows are not available.
		/// </summary>
		private bool CanCreateNewObjects
		{
			get
			{
				bool result = true;
				if (grid != null)
				{
					if (grid.Bodies[0] != null)
					{
						if (((IGridElementAccess)grid.Bodies[0]).Rows != null)
						{
							if (grid.Bodies[0].GridData.GetRowCount() >= this.MaxNumOfColumns)
							{
								result = false;
							}
						}
					}
				}
				return result;
			}
		}
        
		/// <summary>
		/// An empty selection leaves oldColumnIdentifier unchanged; the UI update runs on every
		/// selection event.
		/// </summary>
		private void OnGridSelection(object sender, SelectEventArgs args)
		{
			string columnIdentifier = "";
			if (args.SelectedAreas.Count > 0)
			{
				columnIdentifier = args.SelectedAreas[0].ColumnIdentifiers[0];
				oldColumnIdentifier = columnIdentifier;
			}
			UIFreezeHandler.UpdateUI();
		}
        
		/// <summary>
		/// Shows or hides the input row for new columns after each vertical rebuild. Example: with
		/// limit 8, reaching 8 rows hides it, and deleting one row shows it again.
		/// </summary>
		private void OnGridVerticallyRebuild(object sender, EventArgs args)
		{
			if (!CanCreateNewObjects)
			{
				// no new columns enabled
				if (enabledInputRow)
				{
					enabledInputRow = false;
					((IGridLayout)grid.Bodies[0]).DefaultInputRow = false;
				}
			}
			else
			{
				if (!enabledInputRow)
				{
					// add new elements enabled
					enabledInputRow = true;
					((IGridLayout)grid.Bodies[0]).DefaultInputRow = true;
				}
			}
		}

		/// <summary>
		/// Called only on the first Start, before the view data is bound to the grid.
		/// </summary>
		protected void DoInitializeComponent()
		{
			if (grid != null)
			{
				// move GridControl to Type Editor control
				this.SuspendLayout();
				this.Controls.Remove(grid.BaseControl);
				this.Controls.Add(grid.BaseControl);
				this.ResumeLayout(false);
			}
		}

		/// <summary>
		/// Argument order matters: reading ParentScreen resolves parentScreenItem, which
		/// GetDefaultColumns uses through DeviceGeneration. Only with betterTableColumnHandling
		/// does the view data receive an initial handle list.
		/// </summary>
		protected void DoInitializeViewData()
		{
			if (this.betterTableColumnHandling)
			{
				this.viewData = new TableColumnListViewData(this.TableColumnManager, this.ParentScreen, GetDefaultColumns(), GetTableColumnList() as IHmiObjectHandleList, typeDesc);
			}
			else
			{
				this.viewData = new TableColumnListViewData(this.TableColumnManager, this.ParentScreen, GetDefaultColumns(), null, typeDesc);
			}
			this.viewData.MaxNumOfColumns = this.MaxNumOfColumns;
			if (this.viewData != null)
			{
				grid.Bodies[0].GridData = this.viewData;
			}
		}

		/// <summary>
		/// The view id depends on the device generation. Sorting is turned off and the adapter's
		/// copy, paste and drag support is wrapped with the SortIndex property name. The
		/// transaction host is null when no type context exists.
		/// </summary>
		protected void InitGridAdapter(ColumnDescription[] colDescArray)
		{
			string viewId = this.DeviceGeneration == DeviceGeneration.HmiDevice ? "F66605F3-BAC0-449D-90BF-FE4A632B9662" : "9F438EB2-C8B8-44E7-9624-DCA6CBBFE388";
			gridAdapter = new UtahGridAdapter(context, colDescArray, viewId, null, true);
			if (gridAdapter != null)
			{
				gridAdapter.ColumnHiding = true;
				gridAdapter.Sortable = false;
				gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Full;
				gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Full;
				gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.Full;
				gridAdapter.ContextMenuActivateEvent += new UtahGridAdapter.ContextMenuActivateEventHandler(OnGridContextMenuActivate);
				gridAdapter.Persistency = true;
				ITransactionHost transactionHost = typeContext != null ? typeContext.GetService(typeof(ITransactionHost))as ITransactionHost : null;
				gridAdapter.Setup(grid, TableColumnManager, viewResourceManager, this.ParentScreen, transactionHost);
				CopyPasteDragDropSupport baseReproductionSupport = gridAdapter.ReproductionSupport;
				if (baseReproductionSupport != null)
				{
					// set the own Reproduction Support between drag and drop instead of clone, copy and paste support
					gridAdapter.ReproductionSupport = new TableColumnReproductionSupport("SortIndex", baseReproductionSupport);
				}
			}
		}
		/// <summary>
		/// Unhooks the context-menu handler before disposing, so Start can build a new adapter for
		/// a new parent.
		/// </summary>
		protected void DisposeGridAdapter()
		{
			if (gridAdapter != null)
			{
				gridAdapter.ContextMenuActivateEvent -= new UtahGridAdapter.ContextMenuActivateEventHandler(OnGridContextMenuActivate);
				gridAdapter.Dispose();
				gridAdapter = null;
			}
		}
		/// <summary>
		/// With onlyGridAdapter true, the one-time layout and the VerticallyRebuilt subscription
		/// are skipped, so a rebind after a parent change does not subscribe twice. No adapter is
		/// built when view data is missing.
		/// </summary>
		protected void DoGridSetup(bool onlyGridAdapter)
		{
			if (grid != null)
			{
				if (!onlyGridAdapter)
				{
					((IGridLayout)grid.Bodies[0]).BackColor = Color.White;
					((IGridLayout)grid.Bodies[0]).DefaultInputRow = true;
					grid.ColumnHeaders[0].NumberOfRows = 1;
					((IGridElementAccess)grid.RowHeaders[0]).Columns[0].Width = 10;
					// register event handler for Grid to Get Notice of a Vertical Rebuild
					// this indicates a user may have scrolled to the end of the grid
					((IGridOperation)grid.Bodies[0]).VerticallyRebuiltEvent += new VerticallyRebuiltEventHandler(OnGridVerticallyRebuild);
				}
				if (this.viewData != null)
				{
					// Descriptions follow the view data's ColumnIdentifiers order, one per column.
					ColumnDescription[] colDescArray = new ColumnDescription[this.viewData.Columns.Count];
					for (int index = 0; index < viewData.Columns.Count; index++)
					{
						HmiObjectColumn column = viewData.Columns[this.viewData.ColumnIdentifiers[index]] as HmiObjectColumn;
						colDescArray[index] = new ColumnDescription(column.ColumnIdentifier, column.Width, false, column.Hidden);
						if (column.ColumnIdentifier == "SourceType")
						{
							// the grid cannot handle hidden columns with a drag button in the title correctly
							colDescArray[index].Hidden = true;
						}
					}
					this.InitGridAdapter(colDescArray);
				}
				((IGridElementAccess)grid.Bodies[0]).Columns[0].Lock = true;
			}
		}
		protected void DoOperation()
		{
			if (grid != null)
			{
				grid.DoOperation();
			}
		}
		/// <summary>
		/// The array size must equal the number of assignments below: 5 shared columns plus 2 limit
		/// colours gives 7, or 5 plus 2 extended colours plus DecimalPlaces gives 8.
		/// </summary>
		private HmiObjectColumn[] GetDefaultColumns()
		{
			HmiObjectColumn [] defaultColumns = new HmiObjectColumn [this.DeviceGeneration == DeviceGeneration.HmiDevice ? 7 : 8];
			int index = 0;
			defaultColumns[index++] = new HmiObjectColumn("Name",		"Name",		null, null, 85);
			defaultColumns[index++] = new HmiObjectColumn("DisplayName", "DisplayName", null, "Text", 90);
			defaultColumns[index++] = new HmiObjectColumn("ColumnWidth", "ColumnWidth", null, null, 45);
			defaultColumns[index++] = new HmiObjectColumn("SourceType", "SourceType", null, null, 125);
			defaultColumns[index++] = new HmiObjectColumn("SourceProp", "SourceProp", null, null, 100);
			if (this.DeviceGeneration == DeviceGeneration.HmiDevice)
			{
				defaultColumns[index++] = new HmiObjectColumn("UpperLimitColor", "UpperLimitColor", null, null, 110);
				defaultColumns[index++] = new HmiObjectColumn("LowerLimitColor", "LowerLimitColor", null, null, 110);
			}
			else
			{
				defaultColumns[index++] = new HmiObjectColumn("UpperLimitColorEx", "UpperLimitColorEx", null, null, 110);
				defaultColumns[index++] = new HmiObjectColumn("LowerLimitColorEx", "LowerLimitColorEx", null, null, 110);
				defaultColumns[index++] = new HmiObjectColumn("DecimalPlaces",    "DecimalPlaces",    null, null, 105);
			}
			return defaultColumns;
		}
		
		/// <summary>
		/// Read from the parent screen item; it falls back to HmiDevice when that item has not been
		/// resolved or is not an HmiObject.
		/// </summary>
		private DeviceGeneration DeviceGeneration
		{
			get
			{
				HmiObject instance = this.parentScreenItem as HmiObject;

				if (instance != null)
				{
					return instance.DeviceGeneration;
				}

				return DeviceGeneration.HmiDevice;
			}
		}
		/// <summary>
		/// Example: the first call sets oldCount to 0 and returns true. A later list of 3 differs
		/// from 0, so oldCount becomes 3 and true is returned. A further list of 3 returns true
		/// only if the view data's parent Id differs from the current parent's.
		/// </summary>
		private bool HasValueChanged(IList valueList)
		{
			if (oldCount == -1 || valueList == null)
			{
				oldCount = 0;
				return true;
			}
			else
			{
				if (valueList.Count != oldCount)
				{
					oldCount = valueList.Count;
					return true;
				}
				if (viewData != null)
				{
					// GetParentHandle also refreshes the parentScreenItem field as a side effect.
					if (viewData.Parent.Id != GetParentHandle(this.typeContext).Id)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Returns null when no parent item can be resolved. Without betterTableColumnHandling it
		/// also returns null when the parent has no referencing columns, and an empty list is never
		/// built in that case.
		/// </summary>
		private IList GetTableColumnList()
		{
			if (parentScreenItem == null)
			{
				parentScreenItem = GetParentScreenItem(this.typeContext);
			}

			IList columnList = null;
			bool noParentScreenItemExists = true;

			if (parentScreenItem != null)
			{
				if (this.betterTableColumnHandling)
				{
					noParentScreenItemExists = false;
					// A null property value is replaced by an empty list of capacity 0.
					columnList = typeDesc.PropertyDescriptor.GetValue(typeDesc.Instance) as IHmiObjectHandleList;
					if (columnList == null)
					{
						columnList = new HmiObjectHandleList(0);
					}
				}
				else
				{
					/*
					* we currently use the GetReferencingObjects function. Directly
					* querying the tablecolumn manager would be an equally valid
					* solution. However, the tablecolumn manager does not support
					* event processing and therefore, the tablecolumn list in managerview
					* and properties can become out of sync.
					*/
					IList referencingObjectList = null;
					IHmiObjectReferences forwardReferences = parentScreenItem.ForwardReferences;
					if (forwardReferences != null)
					{
						// Referencing columns are read in ascending SortIndex order, and their
						// handles are copied while null entries are skipped.
						MemberSelector selector = new MemberSelector(new ExcludeFilter(true, true, true), "SortIndex ASC");
						referencingObjectList = ((IHmiObjectReferencesEx)forwardReferences).GetReferencingObjects(TypeResolver.TableColumn.FullName, selector, false);
						noParentScreenItemExists = false;
						// transfer the referencingObjectList to a List of IHmiObjectHandles
						if (referencingObjectList != null && referencingObjectList.Count > 0)
						{
							columnList = new HmiObjectHandleList();
							foreach (IHmiObject item in referencingObjectList)
							{
								if (item != null)
								{
									columnList.Add(item.Handle);
								}
							}
						}
					}
				}
				if (parentScreenItem == null || noParentScreenItemExists) 
				{
					// Reached only when the parent has no forward-reference object; the manager is
					// then queried directly for columns under ParentScreen, again by SortIndex.
					if (this.TableColumnManager != null && this.ParentScreen != HmiObjectHandle.Empty)
					{
						MemberSelector selector2 = new MemberSelector(
							new ExcludeFilter(true, true, true), 
							new ParentFilter(this.ParentScreen),
							"SortIndex ASC");
						columnList = DAHelper.LoadHandles((IHmiObjectManagerDataAccess)this.TableColumnManager, selector2);
					}
				}
			}
			return columnList;
		}
		/// <summary>
		/// The site comes from the type context's instance, or from ObjectInstance when there is no
		/// type context. Without a site the result is null.
		/// </summary>
		private IHmiObject GetParentScreenItem(ITypeDescriptorContext typeDescContext)
		{
			ISite site = null;
			IHmiObject parentScreenItem = null;
			if (typeDescContext == null)
			{
				if (this.ObjectInstance != null)
				{
					site = ((IComponent)this.ObjectInstance).Site;
				}
			}
			else
			{
				IComponent objComponent = typeDescContext.Instance as IComponent;

				if (objComponent != null)
				{
					site = objComponent.Site;
				}
			}
			if (site != null)
			{
				// find out the parentItem
				parentScreenItem = ((IUtahSite)site).HmiObject;
			}
			return parentScreenItem;
		}
		/// <summary>
		/// Besides returning the handle, this updates the parentScreenItem field that
		/// DeviceGeneration and OnObjectCreated rely on.
		/// </summary>
		private HmiObjectHandle GetParentHandle(ITypeDescriptorContext typeDescContext)
		{
			parentScreenItem = GetParentScreenItem(typeDescContext);
			if (parentScreenItem != null)
			{
				return parentScreenItem.Handle;
			}
			return HmiObjectHandle.Empty;
		}
		public void MoveDown()
		{
		}

		/// <summary>
		/// The limit defaults to 8 and is replaced by the value held by the first column under
		/// ParentScreen. It is recomputed only when the device proxy changes or the cache is unset,
		/// so a screen with no columns keeps 8.
		/// </summary>
		private int MaxNumOfColumns
		{
			get
			{
				if ((currentDevice != base.DeviceProxy) || (maxNumOfColumns == -1))
				{
					maxNumOfColumns = 8;

					currentDevice = base.DeviceProxy;

					/*
					* any arbitrary TableColumn holds the correct number of
					* MaxNumOfColumns as defined in the TableColumn object
					* of the Screen managers and hashtables
					*/ 
					IHmiObjectMemberSelector selector = ParentSelector.Create(this.ParentScreen, "SortIndex ASC");
					IList list = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)this.TableColumnManager, selector, 1, false);
					if (list != null && list.Count > 0)
					{
						IHmiObject hmiObject = list[0] as IHmiObject;
						if (hmiObject != null)
						{
							IHmiTableColumn column = hmiObject.BaseHmiObject as IHmiTableColumn;
							if (column != null)
							{
								maxNumOfColumns = column.MaxNumOfColumns;
							}
						}
					}
				}
				return maxNumOfColumns;
			}
		}

		/// <summary>
		/// Reading ManagerHost first fills the managerHost field, which is then used here. Both
		/// stay null and are retried on the next read while no context is set.
		/// </summary>
		private IHmiObjects TableColumnManager
		{
			get
			{
				if (tableColumnManager == null && this.ManagerHost != null)
				{
					tableColumnManager = this.managerHost[TypeResolver.TableColumn];
				}
				return tableColumnManager;
			}
		}

		private IManagerHost ManagerHost
		{
			get
			{
				// Queried again on each read until a host is found.
				if (context != null && managerHost == null)
				{
					managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
				}
				return managerHost;
			}
		}

		/// <summary>
		/// Returns handle of parent screen if any
		/// </summary>
		private HmiObjectHandle ParentScreen
		{
			// Start can overwrite this value after a parent change; an Empty result is retried on
			// the next read.
			get
			{
				if (parentScreen.IsEmpty)
				{
					parentScreen = GetParentHandle(this.typeContext);
				}

				return parentScreen;
			}
			set
			{
				parentScreen = value;
			}
		}

		#region ICommandTarget Members
		/// <summary>
		/// AddInstance is handled here by inserting a row, and every other command goes to the grid
		/// adapter. The return value is false when no adapter command target handles it.
		/// </summary>
		public virtual bool OnCommand(object sender, CommandArgs commandArgs)
		{
			bool commandHandled = false;           
			
			if (commandArgs.CommandID == "Project.AddInstance" ) 
			{
				// erzeuge einen neunen Elemente in des GridAdapter bzw. die Grids von Drag und Drops 
				gridAdapter.DoRowInsert();
				commandHandled = true;
			}
			if (commandHandled == false)
			{                
				// let the grid adapter handle the command
				ICommandTarget baseCommandTarget = (gridAdapter as ICommandTarget);
                if (baseCommandTarget != null)
                {
                    commandHandled = baseCommandTarget.OnCommand(sender, commandArgs);
                }				
			}
			return commandHandled;
		}
		#endregion
	}
}
