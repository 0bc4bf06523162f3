/*
 * Shows, in a WinForms grid, the HMI objects of one type found under the folder picked in
 * navigation, with icon, name, info and data-type columns, and adds visible subfolders of the same
 * type. The constructor stores the context (also in a static field); InitInstanceViewGrid then
 * fetches managers, builds the context menu and service container, creates the columns and
 * UtahGridAdapter, and hooks input events. NewNodeSelected and frame visibility changes call
 * SetNewGridViewData, which gets a collection from GetCollection, wraps it in view data, rebinds
 * the body and publishes the selection through the local selection service. OnCommand and the
 * context menu act on the row under the last right-click, and Dispose unhooks every event and
 * releases the adapter, collection and icon.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using ServiceContainer = System.ComponentModel.Design.ServiceContainer;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
	/// <summary>
	/// A Grid displaying the name and info property of a specific HmiObject type
	/// </summary>
	public class InstanceViewGrid : Grid, ICommandTarget, IServiceProvider  
	{
		#region Public Data Members

		/// <summary>
		/// Shared by all instances: each constructor that takes a context overwrites it, so it
		/// holds the context of the grid constructed last; the default constructor leaves it
		/// untouched.
		/// </summary>
		public static IContext Context = null;

		/// <summary>
		/// Occurs when the user activates a HmiObject.
		/// </summary>
		public event ItemActivatedEventHandler ItemActivatedEvent;

		#endregion

		#region Protected Data Members

		/// <summary>
		/// if property VisibleInInstanceView is set to false
		/// an empty IHmiObjectCollection will be used.
		/// </summary>
		private bool useEmptyCollection = false;

		/// <summary>
		/// Source of every service lookup (manager host, focus service, command router, transaction
		/// host); RefreshCached can replace it and Dispose sets it to null.
		/// </summary>
		protected IContext currentContext = null;
		/// <summary>
		/// Null until InitInstanceViewGrid runs, which is why NewNodeSelected and OnCommand check
		/// it before use.
		/// </summary>
		protected UtahGridAdapter gridAdapter = null;

		// Incoming...
		protected IDockableFrame myFrame = null;

		/// <summary>print table with empty item</summary>
		protected bool emptyItemRequired = false; 

		protected ValidationStyle validationStyle = ValidationStyle.GreenRedForDisabledCells;

		/// <summary>
		/// Column keys and widths; InitializeColumns and GetDefaultColumns must use the same names,
		/// because later code finds columns by name, such as IndexOf(columnInfoName) in
		/// SetNewGridViewData.
		/// </summary>
		protected string columnIconName = "Icon";
		internal static string NameColumnName="Name";
		protected string columnInfoName = "Info";
		protected int columnIconWidth = 35;
		protected int columnInfoWidth = 100;
		protected int columnNameWidth = 100;

		/// <summary>
		/// Reads a static field declared below it; static initializers finish before any instance
		/// initializer runs, so this gets "DataType" whatever the textual order.
		/// </summary>
		protected string columnDataTypeName = DataTypeColumnName;
		internal static string DataTypeColumnName = "DataType";
		protected int columnDataTypeWidth = 100;

		protected string infoType = "VisibleInInstanceView";
		protected string emptyItemString = string.Empty;

		/// <summary>
		/// Key of the name column, used to create it, to switch its hierarchy display and as the
		/// cell edited on rename.
		/// </summary>
		protected string customDefinedPropertyName = NameColumnName;

		/// <summary>User defined member selector on base of the selected folder
		/// which is already selected by the user.</summary>
		protected IHmiObjectMemberSelector userDefinedSelector = null;
		/// <summary>
		/// Device of the current folder, cached by GetDevice; the CurrentFolderHandle setter clears
		/// it whenever the folder changes.
		/// </summary>
		protected IHmiObject currentDevice = null;
		#endregion

		#region Private Data Members

		/// <summary>
		/// HmiObjectHandle.Empty means no folder is shown; the handle feeds the parent filters in
		/// GetMemberSelector, GetCollection and FolderFilter.
		/// </summary>
		private HmiObjectHandle currentFolderHandle = HmiObjectHandle.Empty;
		private IManagerHost managerHost;
		private ISnapInHost snapInHost;
		private IProjectSnapin projectSnapIn = null;


		private IHmiObjects folderManager = null;
		private IHmiObjectCollection currentCollection = null;
		private LocalSelectionService localSelectionService = null;

		/// <summary>
		/// Reused list: CreateListSelectedHmiObjects clears and refills it on every call, and its
		/// contents go straight to the selection service or the properties dialog.
		/// </summary>
		private ArrayList arrSelectedHmiObjects = new ArrayList();

		/// <summary>
		/// When false, SetNewGridViewData shows empty view data instead of loading the folder's
		/// objects.
		/// </summary>
		private bool userVisible = false;

		#region Drag && Drop

		/// <summary>Access to global selection service.</summary>
		private IGlobalFocusService globalFocusService = null;

		/// <summary>If true GlobalFocusService will be ignored.</summary>
		private bool ignoreGlobalFocusService = false;

		#endregion

		#region Context menu
		/// <summary>
		/// The menu comes from the project snap-in; contextHmiObject is the object under the last
		/// right-click and is the target of the add, properties and open-editor commands.
		/// </summary>
		private IContextMenuResource contextMenu = null;
		private IHmiObject contextHmiObject = null;
		private const string projectProperties = "Project.Properties";
		private const string projectOpenEditor = "Project.OpenEditor";
		private const string objectEditID = "Project.ObjectEdit";

		// rename context support
		private IMenuItemResource renameItem = null;

		#endregion

		private Icon iconDefault = null; 
		private ServiceContainer serviceContainer = null;

		#region ComboBox
		// sorting support
		private string strLocalSorter  = "Name ASC";
		#endregion

		/// <summary>
		/// Set by a double click so that the MouseUp following it does not publish the selection a
		/// second time.
		/// </summary>
		private bool bDoubleClick = false;

		/// <summary>Access to the selected source type of table.</summary>
		private Type sourceType = null;

		/// <summary>
		/// True while a drag out of the body continues; NewNodeSelected ignores folder changes
		/// during that time.
		/// </summary>
		bool inDragDrop = false;
		#endregion

		#region Public Constructors

		/// <summary>
		/// Default Constructor
		/// </summary>
		public InstanceViewGrid()
		{
		}

		/// <summary>
		/// Constructs an InstanceViewGrid
		/// </summary>
		/// <param name="currentContext">The current IContext</param>
		public InstanceViewGrid(IContext currentContext) : this(currentContext, false)
		{
		}

		/// <summary>
		/// Constructs an InstanceViewGrid
		/// </summary>
		/// <param name="currentContext">The current IContext</param>
		/// <param name="delay">if true you must call InitInstanceViewGrid() by code</param>
		public InstanceViewGrid(IContext currentContext, bool delay)
		{			
			// Both fields are set before InitInstanceViewGrid, since that method reads services
			// from the context right away.
			this.currentContext = currentContext;
			InstanceViewGrid.Context = currentContext;

			// With delay true the caller must call InitInstanceViewGrid itself, for example once a
			// dockable frame is available to pass in.
			if (!delay)
				InitInstanceViewGrid(null);
		}

		#endregion

		#region Public Methods

		#region set up

		/// <summary>
		/// Call once: every call adds event subscriptions again. A non-null frame is stored and its
		/// visibility changes drive reloading; without a frame the grid stays visible-only and
		/// never switches to empty on hide.
		/// </summary>
		public void InitInstanceViewGrid(IDockableFrame myFrame)
		{
			if (myFrame != null)
			{
				this.myFrame = myFrame;
				this.myFrame.UserVisibleChanged += new UserVisibleChangedEventHandler(this.UserVisibleChangedEventHandler);
			}
			// Starting as visible lets the first NewNodeSelected load data before the frame
			// reports any visibility change.
			userVisible = true;
			SetStockLayout();

			// Needs the layout from SetStockLayout for Bodies[0], and a context that offers
			// IManagerHost, since the empty collection is built from its Device manager.
			IViewData vd = GetEmptyViewData();
			Bodies[0].GridData = vd;

            // Must come before the adapter setup and HookEvents: it fills folderManager, the
            // context menu and globalFocusService, which both of them use.
            InitEnvironment();

            this.Font = FontGenerator.GenerateFont("Arial", 10f);

            // column layout handling
            Bodies[0].SelectionMode = GridControl.SelectionMode.MultipleRow;
			Bodies[0].RowHeight = 20;

			SetDefaultRow();

			// Indexes 1 and 2 are the name and info columns in the base column order; an override
			// of InitializeColumns must keep that order and return at least three columns, or the
			// indexing below throws.
			ArrayList columns = InitializeColumns();
			ColumnDescription[] columnDesc = new ColumnDescription[columns.Count];
			columns.CopyTo(columnDesc);

            // Sortable only for Info and Name
            if (columnDesc[1] != null)
                columnDesc[1].Sortable = true;
            if (columnDesc[2] != null)
                columnDesc[2].Sortable = true;				

			gridAdapter = new UtahGridAdapter(currentContext, columnDesc, "f01be2e6-8298-429c-816a-a284f93bc770", null, true);

			// The resource manager keyed by InstanceViewObjectPicker supplies the help texts and
			// the info column captions read in SetNewGridViewData.
			ResourceManager rm = new ResourceManager(typeof(InstanceViewObjectPicker));

			// Show empty view
			gridAdapter.Setup(this, folderManager, rm, HmiObjectHandle.Empty, null);

			// Replaces the adapter's help handlers with new ones using the same grid (and
			// prototype for the column header) but drawing their texts from this resource manager.
			HelpSupport helpSupport = gridAdapter.HelpSupportBody as HelpSupport;

			if (helpSupport != null)
			{
				HelpSupport hs = new HelpSupport(helpSupport.Grid, rm, rm);
				gridAdapter.HelpSupportBody = hs;
			}

			ColumnHeaderHelpSupport cHeaderHelpSupport = gridAdapter.HelpSupportColumnHeader as ColumnHeaderHelpSupport;

			if (cHeaderHelpSupport != null)
			{
				ColumnHeaderHelpSupport cHsupport = new ColumnHeaderHelpSupport(cHeaderHelpSupport.Grid, 
					rm, rm, cHeaderHelpSupport.ProtoType);
				gridAdapter.HelpSupportColumnHeader = cHsupport;
			}

			// Drag settings and the first layout pass come before the event hooks, so no handler
			// runs during setup.
			SetAllowDrag();
			DoOperation();
			HookEvents();
		}

		#endregion

		#region abstract Grid methods
		/// <summary>
		/// The adapter is disposed and events unhooked before base.Dispose, while Bodies and their
		/// controls still exist.
		/// </summary>
		protected override void Dispose(bool dispose)
		{
			if (dispose)
			{
				if (gridAdapter != null)
				{
					gridAdapter.Dispose();
					gridAdapter = null;
				}

				UnHookEvents();

				if (contextMenu != null)
				{
					contextMenu.PopupContextMenu -= new EventHandler(ContextMenuPopupEventHandler);
					contextMenu.PoppingUpContextMenu -= new EventHandler(ContextMenuPoppingUpEventHandler);
					contextMenu = null;
				}

				if (renameItem != null)
				{
					renameItem.Click -= new EventHandler(OnRenameClicked);
					renameItem = null;
				}

				if (myFrame != null)
				{
					myFrame.UserVisibleChanged -= new UserVisibleChangedEventHandler(this.UserVisibleChangedEventHandler);
					myFrame = null;
				}

				currentContext = null;
				managerHost = null;
				snapInHost = null;
				projectSnapIn = null;
				folderManager = null;

				// The grid owns the collection built by GetCollection and disposes it here.
				if (currentCollection != null)
				{
					currentCollection.Dispose();
					currentCollection = null;
				}
                if (iconDefault != null)
                {
                    iconDefault.Dispose();
                    iconDefault = null;
                }
            }

			base.Dispose( dispose );
		}

		#endregion

		/// <summary>
		/// With the default icon the object will be identified if no icon directly can be assigned.
		/// </summary>
		public Icon IconDefault
		{
			get
			{
				return iconDefault;
			}
			set
			{
				// replace set icon for window small icon with larger icon
				FrameworkBugFix.UpdateIconSize(value);

				iconDefault = value;
			}
		}

		/// <summary>
		/// Disposes the body's current view data and sets it to null before returning the new
		/// object, so the caller must assign the result to the body.
		/// </summary>
		public IViewData GetEmptyViewData()
		{
			if (Bodies[0] != null && Bodies[0].GridData != null)
			{
				Bodies[0].GridData.Dispose();
				Bodies[0].GridData = null;
			}
			return new InstanceGridViewData(new EmptyCollection((currentContext.GetService(typeof(IManagerHost)) as IManagerHost)[TypeResolver.Device]), GetDefaultColumns(), HmiObjectHandle.Empty);
		}

		/// <summary>
		/// Only a non-null context that differs from the current one triggers a change, and then
		/// only managers and the focus service are fetched again; the shown data, context menu and
		/// registered services stay as they are.
		/// </summary>
		public void RefreshCached(IContext newContext)
		{
			if (newContext != null && (currentContext != newContext))
			{
				currentContext = newContext;
				RefreshManagers();
			}
		}

		/// <summary>
		/// Reads the first row identifier of the first selected area, which is either an IHmiObject
		/// or a value HmiObjectViewData.ConvertToIHmiObject turns into one; returns Empty when
		/// nothing is selected or conversion gives null.
		/// </summary>
		public HmiObjectHandle FocusedObjectHandle
		{
			get
			{
				if (Bodies[0].Selection != null && Bodies[0].Selection.Count > 0)
				{
					IHmiObject iHmiObject = ((object[])Bodies[0].Selection[0].RowIdentifiers)[0] as IHmiObject;
					if (iHmiObject == null)
					{
						iHmiObject = HmiObjectViewData.ConvertToIHmiObject(((object[])Bodies[0].Selection[0].RowIdentifiers)[0], currentContext);
					}
					if (iHmiObject != null)
					{
						return (iHmiObject.Handle);
					}
                    return HmiObjectHandle.Empty;
				}
				return HmiObjectHandle.Empty;
			}
		}

		/// <summary>
		/// Get the Hmi Object associated to the
		/// currently focused cell.
		/// </summary>
		public IHmiObject FocusedHmiObject
		{
			get
			{
				// Unlike FocusedObjectHandle this also requires a current context, so after
				// Dispose it returns null.
				if (Bodies[0].Selection != null && Bodies[0].Selection.Count > 0 && currentContext != null)
				{
					IHmiObject iHmiObject = ((object[])Bodies[0].Selection[0].RowIdentifiers)[0] as IHmiObject;
					if (iHmiObject == null)
						iHmiObject = HmiObjectViewData.ConvertToIHmiObject(((object[])Bodies[0].Selection[0].RowIdentifiers)[0], currentContext);
					return iHmiObject;
				}
				return null;
			}
		}

		/// <summary>Access to the ServiceContainer of the grid.</summary>
		public ServiceContainer GridServiceContainer
		{
			get {return serviceContainer;}
		}

		/// <summary>
		/// Call Properties dialogbox for selected item
		/// </summary>
		public void PropertiesOfItems()
		{
			// The dialog is shown only when the focused handle resolves to an object and the
			// snap-in context offers an ISnapInHost; the local snapInHost hides the field of the
			// same name.
			HmiObjectHandle focusObjectHandle = this.FocusedObjectHandle;
			IHmiObject hmiObject = focusObjectHandle.GetHmiObject(currentContext);
			if (hmiObject != null)
			{
				ISnapInHost snapInHost = (UtahApplication.SnapinContext.GetService(typeof(ISnapInHost))) as ISnapInHost;
				if (snapInHost != null)
				{
					PropertiesOfItems(hmiObject);
				}
			}
		}

		/// <summary>
		/// show properties dialog for hmi object
		/// </summary>
		public DialogResult PropertiesOfItems(IHmiObject hmiObject)
		{
			return PropertiesOfItems( new IHmiObject[] { hmiObject } );
		}

		/// <summary>
		/// show properties dialog for hmi objects
		/// </summary>
		public DialogResult PropertiesOfItems(IHmiObject[] hmiObjects)
		{
			// The dialog type is created by reflection; result starts as OK, so a null array, an
			// empty array or a failed creation returns OK without any dialog.
			IPropertyDialog com = System.Activator.CreateInstance( TypeResolver.PropertyDialog ) as IPropertyDialog;
            DialogResult result = DialogResult.OK;
            if (com != null && hmiObjects != null && hmiObjects.Length > 0)
			{
				// Replaces the entries of the caller's array in place with their instance proxies,
				// so the dialog and the support check both see the proxies.
				SetInstanceProxies( hmiObjects );
				// If the first object does not support the modal property view, no dialog runs but
				// the dialog object is still disposed and OK is returned.
				if (com.ObjectSupportsPropertyViewWithModalCheck(hmiObjects[0], UtahApplication.MainProjectContext)) 
				{
					if (myFrame != null)
						myFrame.SetVisible(true, true);
					// The edit runs inside a global transaction named after the first object; it
					// is finished as committed only when the dialog returns OK. If the dialog
					// throws, the finally block still restores the limits and focus, and the using
					// block disposes the unfinished transaction.
					using (UtahTransaction transaction = UtahTransaction.CreateGlobalTransaction(UtahTransaction.CreateTransactionName(CommonTransactionNames.EditObject, CommonTransactionNames.ResourceType, null, hmiObjects[0], 1), currentContext))
					{
                        SetLimitsWhilePropertyViewIsRunning(true);
						try
						{
							result = com.DoModalDialog(hmiObjects[0], hmiObjects, UtahApplication.MainProjectContext);
						}
						finally
						{
							SetLimitsWhilePropertyViewIsRunning(false);
							Focus();
						}
						UtahTransaction.FinishUtahTransaction(transaction, (DialogResult.OK == result));
					}
				}
				IDisposable iDisp = com as IDisposable;
				if (iDisp != null)
					iDisp.Dispose();
				com = null;
			}
            return result;
		}
		/// <summary>
		/// Parent folder was show controlled by navigation
		/// </summary>
		/// <param name="selectedHmiFolder">null for empty view otherwise view of selected folder</param>
		public void NewNodeSelected(IHmiFolder selectedHmiFolder)
		{            
			// Folder changes during a running drag are ignored, so the rows being dragged are not
			// replaced mid-drag.
			if (!this.inDragDrop)
			{
                if (selectedHmiFolder != null)
				{
                    if (gridAdapter != null)
                    {
                        gridAdapter.Parent = selectedHmiFolder.Handle;
					}
					// Setting the handle through the property also clears the cached device, so
					// GetDevice resolves the device of the new folder.
					CurrentFolderHandle = selectedHmiFolder.Handle;
					SourceType = selectedHmiFolder.SourceHmiType;

					// if type is not visible the an empty collection is displayed.
					if (this.IsVisibleHmiType(SourceType) == false)
						useEmptyCollection = true;
					SetNewGridViewData(userVisible, SourceType);
					useEmptyCollection = false;
				}
				else
				{
					// A null folder clears the handle and type and shows empty view data.
					CurrentFolderHandle = HmiObjectHandle.Empty;
					SourceType = null;
                    if (gridAdapter != null)
                    {
                        gridAdapter.Parent = HmiObjectHandle.Empty;
					}
					SetNewGridViewData(false, null);
				}
			}
		}

		/// <summary>
		/// Development command.
		/// </summary>
		public bool OnCommand(object sender, CommandArgs commandArgs)
		{
			// Add-instance and add-folder are handled here and leave handled false; every other
			// command goes to the adapter first, and only if the adapter declines are properties
			// and open-editor handled by the checks after the chain.
			bool handled = false;

			if (handled)
			{
				// only for help
			}
			else if (commandArgs.CommandID == "Project.AddInstance.UpdateCommandUI")
			{
				// only for help
			}
			else if (commandArgs.CommandID == "Project.AddInstance")
			{
				// add instance of folder to table

				// search for proper folder
				if (this.projectSnapIn != null && contextHmiObject != null)
				{
					// For add-instance the type to create travels as the menu item's argument
					// string, which TypeResolver turns into a type; the new item is created under
					// the object that was right-clicked.
					IMenuItemResource menuItem = sender as IMenuItemResource;

					if (menuItem != null)
					{
						// get argument of context menu entry
						string hmiTypeName = menuItem.MenuItemArgs as string;
						Type hmiType = TypeResolver.Resolve(hmiTypeName, null);

						if (null != hmiType && snapInHost != null)
						{
							ISnapIn snapIn = snapInHost[hmiType];

							if (hmiTypeName != null && String.Empty != hmiTypeName)
							{
								projectSnapIn.CreateNewItem(hmiType, contextHmiObject.Handle);
							}
						}
					}
				}
			}
			else if (commandArgs.CommandID == "Project.AddFolder")
			{
				// add folder to current folder
				if (this.projectSnapIn != null && contextHmiObject != null)
				{
					this.projectSnapIn.CreateNewItem(TypeResolver.Folder, contextHmiObject.Handle);
				}
			}
			else
			{
				// default
				if (gridAdapter != null)
				{
					// active UtahGridAdapter
					handled = gridAdapter.OnCommand(sender, commandArgs);
				}
			}

			// Properties act on the whole current selection, while open-editor acts only on the
			// right-clicked object.
			if (!handled && commandArgs.CommandID == projectProperties)
			{
				OnPropertyClicked();
				handled = true;
			}
			else if (!handled && commandArgs.CommandID == projectOpenEditor)
			{
				OpenEditor(contextHmiObject);
				handled = true;
			}

			return handled;
		}

		/// <summary>
		/// Returns null until RegisterServices has created the container.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			object result = null;
			if (this.serviceContainer != null)
			{
				result = this.serviceContainer.GetService(serviceType);
            }
			return result;
		}

		/// <summary>
		/// Called by the dev. environment from the Grid.DoOperation() implementation.
		/// </summary>
		public override void DoOperation()
		{
			// Sizes below 1 are raised to 1 before the base layout runs, and afterwards all rows
			// are collapsed so a hierarchical collection starts folded.
			CorrectZeroDimensions();
			base.DoOperation();

			if (Bodies != null && Bodies[0] != null)
			{
				Bodies[0].CollapseAllRows();
			}
		}

		#endregion Public Methods

		#region Protected Properties

        /// <summary>
        /// If true GlobalFocusService will be ignored.
        /// </summary>
        protected bool IgnoreGlobalFocusService
        {
            get { return this.ignoreGlobalFocusService; }
            set { this.ignoreGlobalFocusService = value; }
        }


        /// <summary>
        /// Subclasses may override this to force an empty collection regardless of the type's
        /// visibility.
        /// </summary>
        protected virtual bool IsEmptyCollection
		{
			get
			{
				if (useEmptyCollection)
					return true;
				return false;
			}
		}

		protected virtual string FolderFilter
		{
			get
			{
				// For a folder whose Id is 42 this yields "Parent.Id='42' AND FolderType='n'",
				// where n is the integer value of FolderTypes.Folder.
				return string.Format("Parent.Id='{0}' AND FolderType='{1}'"
					, currentFolderHandle.Id, (int)FolderTypes.Folder);
			}
		}

		/// <summary>Access to the selected source type of table.</summary>
		protected Type SourceType
		{
			get {return sourceType;}
			set {sourceType = value;}
		}


		/// <summary>
		/// The name of the custom defined columns.
		/// i.g. Name.
		/// </summary>
		protected string CustomDefinedPropertyName
		{
			get
			{
				return customDefinedPropertyName;
			}
		}

		protected virtual void SetAllowDrag()
		{
			Bodies[0].AllowDrag = true;
			Bodies[0].AllowAutoFillout = false;

		}

		/// <summary>
		/// default set
		/// </summary>
		protected virtual void SetDefaultRow()
		{
			Bodies[0].DefaultInputRow = false;
		}

		/// <summary>
		/// Each handler here must be removed in UnHookEvents; removing works with a new delegate
		/// because delegates compare by target and method.
		/// </summary>
		protected virtual void HookEvents()
		{
			Bodies[0].SelectEvent += new SelectEventHandler(OnSelectionChanged);
            
			Bodies[0].BaseControl.QueryContinueDrag += new QueryContinueDragEventHandler(OnQueryContinueDragEvent);
			Bodies[0].BaseControl.KeyDown += new KeyEventHandler(this.InstanceViewKeyDown);
			Bodies[0].BaseControl.MouseUp += new MouseEventHandler(OnMouseUp);
			Bodies[0].BaseControl.DoubleClick += new EventHandler(OnDoubleClick);

			if (globalFocusService != null)
			{
				globalFocusService.SelectionChanged += new System.EventHandler(OnGlobalFocusChanged);
			}
		}

		protected virtual void UnHookEvents()
		{
			// Guards against Dispose running before any body exists.
			if (Bodies.Count > 0)
            {
				Bodies[0].SelectEvent -= new SelectEventHandler(OnSelectionChanged);

				Bodies[0].BaseControl.QueryContinueDrag -= new QueryContinueDragEventHandler(this.OnQueryContinueDragEvent);
				Bodies[0].BaseControl.KeyDown -= new KeyEventHandler(this.InstanceViewKeyDown);
				Bodies[0].BaseControl.MouseUp -= new MouseEventHandler(OnMouseUp);
				Bodies[0].BaseControl.DoubleClick -= new EventHandler(OnDoubleClick);
			}

			if (globalFocusService != null)
			{
				globalFocusService.SelectionChanged -= new System.EventHandler(this.OnGlobalFocusChanged);
			}
		}

		/// <summary>
		/// called if focus is changed somewhere
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected virtual void OnSelectionChanged(object sender, SelectEventArgs args)
		{
			// Only a non-empty selection republishes here; clearing the selection is published by
			// SetNewGridViewData instead.
			if (args.SelectedAreas != null && args.SelectedAreas.Count >0)
			{
				object rowIdentifier = ((object[])args.SelectedAreas[0].RowIdentifiers)[0];
				Row row = Bodies[0].Rows[rowIdentifier];

				SetLocalSelection();
			}
		}

		/// <summary>
		/// Creates a simple layout with a body and a row and columheader
		/// Called by constructor
		/// </summary>
		protected virtual void SetStockLayout()
		{
			this.StockLayout = StockLayout.TopColumnHeaderSingleBody;
		}

		/// <summary>
		/// Order matters: the context menu needs the project snap-in fetched by RefreshManagers,
		/// and RegisterServices reads services from the same context.
		/// </summary>
		protected void InitEnvironment()
		{
			RefreshManagers();
			CreateInstanceViewContextMenu();
			RegisterServices();
		}


		/// <summary>
		/// Without a project snap-in or menu, contextMenu stays null and right-clicks show nothing.
		/// </summary>
		protected virtual void CreateInstanceViewContextMenu()
		{
			if (this.projectSnapIn != null)
			{
				this.contextMenu = projectSnapIn.GetContextMenu();
				if (contextMenu != null)
				{
                    this.contextMenu.PopupContextMenu += new EventHandler(ContextMenuPopupEventHandler);
                    this.contextMenu.PoppingUpContextMenu += new EventHandler(ContextMenuPoppingUpEventHandler);
				}
			}
		}


		/// <summary>
		/// Build all column description of the grid.
		/// </summary>
		protected virtual ArrayList InitializeColumns()
		{
			// Fixed order icon, name, info, data type; InitInstanceViewGrid relies on indexes 1
			// and 2 being name and info.
			ColumnDescription iconCol = new ColumnDescription(columnIconName,
				new InstanceViewImageCellPainter(),
				null, columnIconWidth, true);

			iconCol.Sortable = false;

			ColumnDescription columnName = new ColumnDescription(CustomDefinedPropertyName, 
				new UITypeCellPainterInstanceView(null), 
				new UITypeCellEditor(null),	columnNameWidth, false);
			columnName.Sortable = true;

			ColumnDescription columnInfo = new ColumnDescription(columnInfoName, 
				new UITypeCellPainterInstanceView(null), 
				new UITypeCellEditor(null), columnInfoWidth, false);
			columnInfo.Sortable = true;

            ColumnDescription columnDataType = new ColumnDescription(columnDataTypeName,
                new UITypeCellPainterInstanceView(null),
                new UITypeCellEditor(null), columnDataTypeWidth, false);
            columnDataType.Sortable = true;
            return new ArrayList(new ColumnDescription[] { iconCol, columnName, columnInfo, columnDataType });
		}

        /// <summary>
        /// Sets the state of activation of elements during running property view
        /// </summary>
        /// <param name="state">True activation, false deactivation</param>
        protected virtual void SetLimitsWhilePropertyViewIsRunning(bool state)
        {

        }

		/// <summary>
		/// Requires RegisterServices to have run, since localSelectionService is used without a
		/// null check. Two or more objects are set as selected components, one as primary
		/// selection, none clears the primary selection.
		/// </summary>
		protected void SetLocalSelection()
		{
			CreateListSelectedHmiObjects();
			if (arrSelectedHmiObjects != null && arrSelectedHmiObjects.Count > 0)
			{
				IHmiObject hmiObject = arrSelectedHmiObjects[0] as IHmiObject;
				if(arrSelectedHmiObjects.Count > 1)
				{
					// MULTI-SELECTION
					localSelectionService.SetSelectedComponents(arrSelectedHmiObjects);
				}
				else
				{
					// SINGLE-SELECTION
					localSelectionService.SetPrimarySelection(hmiObject);
				}
			}
			else
			{
				localSelectionService.SetPrimarySelection(null);
			}
		}

		protected virtual MemberSelector GetMemberSelector(IHmiObject device, Type hmiType, string sorter)
		{
			// Selects members of the given type under the current folder and device, sorted by
			// strLocalSorter ("Name ASC" by default).
			return ParentSelector.Create(null, currentFolderHandle, device, hmiType, "OperationContext_InstanceViewGrid", sorter);
		}

		#endregion

		#region Private Methods
		protected IHmiObject GetDevice()
		{
            // Resolved lazily from the current folder; if the folder does not resolve, the cache
            // stays null and the next call tries again.
            if (null == currentDevice)
            {
                IHmiObject focusedObject = currentFolderHandle.GetHmiObject(currentContext);
                if (focusedObject != null)
                {
                    // Remarks: in comparison to V1 we only have to use the primary (device) SnapIn not all (code from HmiNavigation.cs)
                    currentDevice = focusedObject.Device;
                }
            }
			return currentDevice;
		}

		private void OnQueryContinueDragEvent(object sender, QueryContinueDragEventArgs args)
		{
			// Any action other than Continue (drop or cancel) ends the drag state and lets
			// navigation changes through again.
			if (args.Action == System.Windows.Forms.DragAction.Continue)
			{
				this.inDragDrop = true;
			}
			else
			{
				this.inDragDrop = false;
			}
		}

		/// <summary>
		/// Is called when global focus is changed. Focus handling between
		/// Property Browser and Instance View.
		/// </summary>
		private void OnGlobalFocusChanged(object sender, EventArgs e)
		{
			// When this grid is the active view, every body and row header is marked active,
			// otherwise every one inactive; IgnoreGlobalFocusService turns this sync off.
			if (!this.ignoreGlobalFocusService && globalFocusService != null)
			{
				if (globalFocusService.ActiveView != null && globalFocusService.ActiveView.Control == this)
				{
					foreach (IGrid grid  in Bodies)
					{
						grid.Active = true;
					}
					foreach(IGrid grid  in RowHeaders)
					{
						grid.Active = true;
					}
				}
				else
				{
					foreach(IGrid grid in Bodies)
						grid.Active = false;
					foreach(IGrid grid in RowHeaders)
						grid.Active = false;
				}
			}
		}

		private void UserVisibleChangedEventHandler(object sender, UserVisibleChangedEventArgs e)
		{
			// Reacts only to a real change of visibility; hiding loads empty view data, showing
			// reloads the current source type with the same visibility rule as NewNodeSelected.
			if (e != null && (userVisible != e.UserVisible))
			{
				userVisible = e.UserVisible;
				// if type is not visible the an empty collection is displayed.
				if (this.IsVisibleHmiType(SourceType) == false)
					useEmptyCollection = true;
				SetNewGridViewData(userVisible, SourceType);
				useEmptyCollection = false;
			}
		}

		private void RefreshManagers()
		{
			// The manager host comes from the current context but the snap-in host from the main
			// project context; managerHost is indexed without a null check, so the context must
			// offer IManagerHost.
			managerHost = currentContext.GetService(typeof(IManagerHost)) as IManagerHost;
			snapInHost = UtahApplication.MainProjectContext.GetService(typeof(ISnapInHost)) as ISnapInHost;
			if (snapInHost != null)
			{
				projectSnapIn = snapInHost[TypeResolver.Project] as IProjectSnapin;
			}
			folderManager = managerHost[TypeResolver.Folder];

			globalFocusService = currentContext.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
		}

		private void RegisterServices()
		{
			// The container exposes the local selection service, this grid as command target, and
			// the transaction host and undo context of the current context when it has them.
			serviceContainer = new ServiceContainer();
			if (serviceContainer != null)
			{
				// register needed services in container.
				localSelectionService = new LocalSelectionService();
				if (localSelectionService != null)
					serviceContainer.AddService(typeof(ISelectionService), localSelectionService);

                serviceContainer.AddService(typeof(ICommandTarget), this);
                
                if(currentContext.GetService(typeof(ITransactionHost)) != null)
                    serviceContainer.AddService(typeof(ITransactionHost), currentContext.GetService(typeof(ITransactionHost)));

                if(currentContext.GetService(typeof(IUndoContext)) != null)
                    serviceContainer.AddService(typeof(IUndoContext), currentContext.GetService(typeof(IUndoContext)));
            }
		}

		private void InstanceViewKeyDown(object sender, KeyEventArgs args)
		{
			if (args.KeyData == Keys.F2)
			{
				// F2 starts editing the name cell of the first selected row, the same path as the
				// rename menu entry.
				DoRename();
			}
		}

		private void DoRename()
		{
			// Works only on the first selection area and its first row identifier.
			if (Bodies[0] != null && Bodies[0].Selection != null && Bodies[0].Selection[0] != null
				&& Bodies[0].Selection[0].RowIdentifiers != null && ((object[])Bodies[0].Selection[0].RowIdentifiers).Length > 0)
			{
				object id = ((object[])Bodies[0].Selection[0].RowIdentifiers)[0];
				Bodies[0].EditCell(CustomDefinedPropertyName, id, EditModes.Normal);
			}
		}

		/// <summary>
		/// if there is a right click then it shows the context
		/// menu of the folder
		/// </summary>
		protected virtual void OnMouseUp(object sender, MouseEventArgs e)
		{
			// A double click sets bDoubleClick, so its MouseUp skips the selection update; the
			// flag is reset on every MouseUp. The selection is updated before a right-click menu
			// opens, so the menu acts on the current row.
			if (!bDoubleClick)
			{
				SetLocalSelection();
			}
			// reset double click state
			bDoubleClick = false;
            if (e.Button == MouseButtons.Right)
            {
                GetContextMenu(e.X, e.Y);
            }
		}

		/// <summary>
		/// Method called when an Item is DoubleClicked
		/// </summary>
		protected virtual void OnDoubleClick(object sender, EventArgs e)
		{
			// Raised only when a focused object resolves and someone is subscribed; the flag is
			// set in any case.
			IHmiObject focusedHmi = this.FocusedHmiObject;
			if (focusedHmi != null && this.ItemActivatedEvent != null)
			{
				ItemActivatedEventArgs args = new ItemActivatedEventArgs(focusedHmi);
				this.ItemActivatedEvent(this, args);
			}
			bDoubleClick = true;
		}

		/// <summary>
		/// Returns true if the manager of the given type is marked as visible in the instance view.
		/// </summary>
		protected virtual bool IsVisibleHmiType(Type hmiType)
		{
			// False unless the type's manager exists and its Info holds a boolean under
			// "VisibleInInstanceView"; a non-boolean value such as the string "true" also gives
			// false.
			bool visible = false;
			IHmiObjects manager = managerHost[hmiType];
			if (manager != null && manager.Info != null)
			{
				object infoValue = manager.Info["VisibleInInstanceView"];
				if (infoValue != null && infoValue is bool)
				{
					visible = (bool)infoValue;
				}
			}
			return visible;
		}

		/// <summary>
		/// Gets context menu.
		/// </summary>
		/// <param name="x">odd x</param>
		/// <param name="y">odd y</param>
		private void GetContextMenu(int x,int y)
		{
			Point point = new Point(x, y);
			if (contextMenu != null)
			{
                // Every right click subscribes the rename handler once, replacing an earlier
                // subscription on the same item, and it unsubscribes when it is clicked.
                SubscribeForRenameEvent();
				// Must be set before Show, because the popup handlers and the later command read
				// contextHmiObject.
				contextHmiObject = this.FocusedObjectHandle.GetHmiObject(this.currentContext);
				// Translate the point from the Grids client coordinates into screen coordinates,
				// so it appears right under the mouse cursor
				Point dotPoint = PointToScreen(point);
				contextMenu.Show(this, dotPoint);
			}
		}

        /// <summary>
        /// renameItem ends up as the last item whose ID is "ProjectRename"; Dispose and
        /// OnRenameClicked unsubscribe through it.
        /// </summary>
        private void SubscribeForRenameEvent()
        {
            if (contextMenu.ListOfItems != null)
            {
                foreach (IMenuItemResource cmi in contextMenu.ListOfItems)
                {
                    if (cmi.ID.Equals("ProjectRename") == true)
                    {
                        renameItem = cmi;
                        renameItem.Click -= new EventHandler(OnRenameClicked);
                        renameItem.Click += new EventHandler(OnRenameClicked);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes after one use; the next right-click subscribes again.
        /// </summary>
        private void OnRenameClicked(object sender, EventArgs args)
        {
            DoRename();
            if (renameItem != null)
                renameItem.Click -= new EventHandler(OnRenameClicked);
        }

        /// <summary>
        /// Before display the snap-in updates the menu entries for the lock state of the
        /// right-clicked object.
        /// </summary>
        private void ContextMenuPopupEventHandler(object sender, System.EventArgs e)
        {
            if (contextHmiObject != null && projectSnapIn != null)
            {
                // check selected objects
                projectSnapIn.CheckLockStateContextMenu(contextHmiObject);
            }
        }
        /// <summary>
        /// With an object the snap-in relinks the menu to it and returns the menu to keep; without
        /// one all links are cleared.
        /// </summary>
        private void ContextMenuPoppingUpEventHandler(object sender, System.EventArgs e)
        {
            if (contextHmiObject != null && projectSnapIn != null)
            {
                // link context menu
                this.contextMenu = projectSnapIn.RefreshContextMenu(contextHmiObject, this.contextMenu);
            }
            else
            {
                contextMenu.ClearLinks();
            }
        }
		/// <summary>
		/// Builds a typed array from the whole selection; with nothing selected the array is empty
		/// and PropertiesOfItems returns OK without a dialog.
		/// </summary>
		private void OnPropertyClicked()
		{
			CreateListSelectedHmiObjects();
			if (arrSelectedHmiObjects != null)
			{
				IHmiObject[] hmiObjects = new IHmiObject[arrSelectedHmiObjects.Count];

				for (int i = 0; i < arrSelectedHmiObjects.Count; ++i)
				{
					hmiObjects[i] = arrSelectedHmiObjects[i] as IHmiObject;
				}

				// Call properties dialog
				PropertiesOfItems(hmiObjects);
			}
		}


        private void OpenEditor(IHmiObject hmiObject)
        {
            // The cast throws if the context returns a service that is not an ICommandRouter; a
            // null object or router just does nothing.
            ICommandRouter commandRouter = (ICommandRouter)currentContext.GetService(typeof(ICommandRouter));
            if (hmiObject != null && commandRouter != null)
            {
                // NOTE: state will be given in arguments but not used in current calls 
                ObjectEditCommandArgs args = new ObjectEditCommandArgs(objectEditID, hmiObject, null);
                // Dispatches the object-edit command with the project snap-in as sender.
                commandRouter.DispatchCommand(this.projectSnapIn, args);
            }
        }

        private void SetInstanceProxies(IHmiObject[] hmiObjects)
		{
			if (hmiObjects != null)
			{
				// Null entries are left as they are.
				for (int i = 0; i < hmiObjects.Length; ++i)
				{
					if (hmiObjects[i] != null)
					{
						hmiObjects[i] = hmiObjects[i].InstanceProxy;
					}
				}
			}
		}

		/// <summary>
		/// Walks every selected area and every row identifier in it, converting identifiers that
		/// are not IHmiObject; values that do not convert are skipped, and a row present in two
		/// areas is added twice.
		/// </summary>
		private void CreateListSelectedHmiObjects()
		{
			arrSelectedHmiObjects.Clear();
			if (Bodies[0].Selection != null)
            {
				for(int selCtr = 0; selCtr < Bodies[0].Selection.Count; selCtr++)
				{
					object[] arrRows = (object[])Bodies[0].Selection[selCtr].RowIdentifiers;
					IEnumerator enu = arrRows.GetEnumerator();
					while(enu.MoveNext())
					{
						IHmiObject hmiObject = enu.Current as IHmiObject;
						if (hmiObject == null)
						{
							hmiObject = HmiObjectViewData.ConvertToIHmiObject(enu.Current, currentContext);
						}
						if (hmiObject != null)
						{
							arrSelectedHmiObjects.Add(hmiObject);
						}
					}
				}
			}
		}

		/// <summary>
		/// Loads the instances of the type's manager under the current folder and device, then the
		/// visible subfolders of the same type, and merges them with folders first. If the manager
		/// is missing the earlier currentCollection is returned unchanged; an empty collection is
		/// returned without being stored in the field.
		/// </summary>
		private IHmiObjectCollection GetCollection(Type sourceType, bool setHierarchy)
		{
			IHmiObjects manager = managerHost[sourceType];
			if (manager != null)
			{
				if (IsEmptyCollection)
				{
					return new EmptyCollection(manager);
				}
				
				Type propType = manager.HmiType;
				IHmiObject device = GetDevice();
				MemberSelector memberSelector = GetMemberSelector(device, propType, strLocalSorter);
				currentCollection = GetCollectionFromManager(manager, memberSelector, setHierarchy);

				// special handling: add folders of same selected type as required from context menu of the instance view
				IHmiObjectCollection folderCollection = null;
				if (folderManager != null)
				{
					// Folders are filtered by parent, device and folder type, then
					// SubFilterCollection drops those that are hidden or hold another source type.
					memberSelector = new MemberSelector(new IMemberSelectorFilter[]
						{
							new ExcludeFilter(true, true, true),
							new ParentFilter(currentFolderHandle),
							new DeviceFilter(GetDevice(), TypeResolver.Folder, "OperationContext_InstanceViewGrid"),
							folderManager.GetMemberSelectorFilter("FolderTypeFilter", 
								new object[] {FolderTypes.Folder})
						}, strLocalSorter);
					// compare with 
					// FolderFilter

					folderCollection = GetCollectionFromManager(folderManager, memberSelector, setHierarchy);

					// correct filter result
					this.SubFilterCollection(folderCollection, propType);
				}

				// combine collections
				if (currentCollection != null && folderCollection != null)
				{
					// For example 5 instances and 2 folders give the folder collection inserted at
					// index 0; 0 instances and 2 folders make the folder collection the result; no
					// folders leaves the instances as they are.
					if (currentCollection.Count > 0)
					{
						if (folderCollection.Count > 0)
						{
							currentCollection.Insert(0, folderCollection);
						}
					}
					else
					{
						if (folderCollection.Count > 0)
						{
							currentCollection = folderCollection;
						}
					}
				}
			}
			return currentCollection;
		}

		/// <summary>
		/// Returns a static collection; when it has a hierarchy, UseHierarchy follows setHierarchy
		/// and subcollections are not added, so only one level is shown.
		/// </summary>
		private IHmiObjectCollection GetCollectionFromManager(IHmiObjects manager, MemberSelector memberSelector, bool setHierarchy)
		{
			IHmiObjectCollection collection = null;
			if (manager != null)
			{
				collection = ((IHmiObjectManagerCollections) manager).GetStaticCollection((IHmiObjectCollectionEventFilter)null , memberSelector, false);
				if (collection != null)
				{
                    // if the selected collection supports hierarchy then we enable that
                    // for the usage within the instance view grid
					IHmiObjectHierarchy hierarchyCollection = collection as IHmiObjectHierarchy;
					
					if (hierarchyCollection != null && hierarchyCollection.HasHierarchy)
					{
						hierarchyCollection.UseHierarchy = setHierarchy;
                        // Do not add subcollections to return collection because we want only one level.
						IHmiObjectHierarchyExt hierarchyCollectionExt = collection as IHmiObjectHierarchyExt;
						if (hierarchyCollectionExt != null)
						{
							hierarchyCollectionExt.AddSubCollections = false;
						}
					}
				}
			}
			return collection;
		}

		private void SubFilterCollection(IHmiObjectCollection folderCollection, Type hmiType)
		{
			// Folders to drop are gathered first and removed after the loop, since changing a
			// collection while enumerating it is not allowed.
			IEnumerator iEnum = folderCollection.GetEnumerator();
			ArrayList removeList = new ArrayList();
			while (iEnum.MoveNext())
			{
				IHmiFolder childFolder = iEnum.Current as IHmiFolder;
				// folder that really matches type
				if (childFolder != null)
				{
					// check for combined folders and rebuild memberSelector additionally (may need speed improvement)
					if (FolderInfoHelper.IsFolderVisible(childFolder) == false 
						|| childFolder.SourceHmiType != hmiType)
					{
						removeList.Add(childFolder);
					}
				}
			}
			// remove not filtered object
			foreach(IHmiFolder iHmi in removeList)
			{
				folderCollection.Remove(iHmi);
			}
		}
		
		/// <summary>
		/// Turns on tree display for the name column only when the collection actually uses its
		/// hierarchy, and turns it off otherwise.
		/// </summary>
		private void SetHierarchy(IHmiObjectCollection managerCollection)
		{
			IHmiObjectHierarchy hierarchyCollection = managerCollection as IHmiObjectHierarchy;
			if (hierarchyCollection != null
				&& hierarchyCollection.UseHierarchy == true)
			{
				SetHierarchyColumnAndStyle();
            }
			else
			{
				// No user hierarchy chosen
				Column columnName = this.Bodies[0].Columns[CustomDefinedPropertyName];
				if (null != columnName)
				{
					columnName.DisplayHierarchy = false;
				}
			}
		}

		/// <summary>
		/// Returns true only when new view data was assigned; a null collection leaves the previous
		/// data shown and returns false.
		/// </summary>
		protected virtual bool SetNewGridViewData(bool userVisible, System.Type sourceType)
		{
			bool result = false;
			IViewData vd = null;
			if (userVisible)
			{
				IHmiObjectCollection managerCollection = GetCollection(sourceType, true);
				if (managerCollection != null)
				{
					SetHierarchy(managerCollection);
					vd = GetNewViewData(managerCollection);
				}
			}
			else
			{
				// no visible, no data
				vd = this.GetEmptyViewData();
			}
			if (vd != null)
			{
				// The selection is cleared before the data is swapped, so SetLocalSelection after
				// the rebuild publishes a null primary selection.
				if (Bodies[0].Selection != null && 0 < Bodies[0].Selection.Count)
					Bodies[0].ClearSelection();
                
                Bodies[0].GridData = vd;
				Bodies[0].Rebuild();
				SetLocalSelection();

				if (Bodies[0].Columns.IndexOf(columnInfoName) > -1)
				{
					ResourceManager rm = new ResourceManager(typeof(InstanceViewObjectPicker));
					// Tag types get the "AddressCaption" resource for the info column, any other
					// type columnInfoName + "Caption", which is "InfoCaption" with the default
					// name.
					if (TypeResolver.IsTag(sourceType))
					{
						ColumnHeaders[0].CaptionItems[columnInfoName,0].Content.WriteAttribute(rm.GetString("AddressCaption"));
					}
                    else
					{
						ColumnHeaders[0].CaptionItems[columnInfoName,0].Content.WriteAttribute(rm.GetString(columnInfoName + "Caption"));
					}
				}
                // data type column visibility handling
                if(Bodies[0].Columns.IndexOf(columnDataTypeName) > -1)
                {
                    // The data type column is shown only for tag types.
                    if (TypeResolver.IsTag(sourceType))
                    {
                        Bodies[0].Columns[columnDataTypeName].Visible = true;
                    }
                    else
                    {
                        Bodies[0].Columns[columnDataTypeName].Visible = false;
                    }
                }
                result = true;
			}
			return result;
		}

		/// <summary>
		/// virtual method for feature extensions.
		/// </summary>
		/// <param name="managerCollection">Collection of hmimanagerobject</param>
		/// <returns>Viewdata</returns>
		protected virtual IViewData GetNewViewData(IHmiObjectCollection managerCollection)
		{
			// Disposes the body's old view data before creating the replacement, which the caller
			// then assigns.
			if (Bodies[0].GridData != null)
			{
				Bodies[0].GridData.Dispose();
				Bodies[0].GridData = null;
			}
			return new InstanceGridViewData(managerCollection, GetDefaultColumns(),
                CurrentFolderHandle
                );
		}

		protected HmiObjectColumn[] GetDefaultColumns()
		{
			// Each column maps a grid column to the property of the same name; the names must
			// match those in InitializeColumns.
			return new HmiObjectColumn[] {
									new HmiObjectColumn(columnIconName, columnIconName),
									new HmiObjectColumn(CustomDefinedPropertyName, CustomDefinedPropertyName),
									new HmiObjectColumn(columnInfoName, columnInfoName),
                                    new HmiObjectColumn(columnDataTypeName, columnDataTypeName)};
		}

		protected void SetHierarchyColumnAndStyle()
		{
			Column columnName = this.Bodies[0].Columns[CustomDefinedPropertyName];
			if (null != columnName)
			{
				// The indent colors come from the theme's grid colors so tree lines match the
				// other grids.
				columnName.DisplayHierarchy = true;
				//
				// setting tree lines according to style
				//
				// Hierarchy - No shading for the instance view grid
				columnName.Painter.IndentLineColor = Colors.GridIndentLineColor;
                columnName.Painter.IndentRectColor = Colors.GridIndentRectColor;
                
			}
		}  

		private void CorrectZeroDimensions()
		{
			int width = this.Width;
			int height = this.Height;
			// For example a 0 x 250 control becomes 1 x 250 before the layout pass.
			if (width < 1) width = 1;
			if (height < 1) height = 1;
			this.Size = new Size(width, height);
		}

		/// <summary>Access to the selected folderhandle to display.</summary>
		internal HmiObjectHandle CurrentFolderHandle
		{
			get {return currentFolderHandle;}
			set
			{
				// The device cache is cleared only on a real change, so setting the same handle
				// keeps the resolved device.
				if (value != currentFolderHandle)
				{
					currentFolderHandle = value;
					currentDevice = null;
				}
			}
		}
		#endregion
	}
}
