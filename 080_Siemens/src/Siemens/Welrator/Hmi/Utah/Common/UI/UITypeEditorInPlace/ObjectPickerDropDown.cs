/*
 * Implements a drop-down editor for choosing an HMI object for a property. In browser mode it
 * picks a node from a tree instead. Init builds the OK/Cancel bar and, depending on the picker
 * type, the instance grid or the tree. Start then resolves the context, creates the grid and the
 * tree, refreshes the default type from attributes and from the IApplicableTypes service, and
 * populates both. OK, Enter or a double-click turns the focused grid row or tree node into
 * selectedObject, records it in static per-device, per-type tables and closes the editor. Size,
 * extended state, splitter location and tree state are kept in a per-type hashtable inside a
 * session table, which ICustomizationService persists whenever the control is hidden and in End.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.ComponentModel.Design;
using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Dynamics;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Splitter = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Splitter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	public class ObjectPickerDropDown : TemplateUIEditorControl, IObjectPickerDropDown
	{
		#region Definitions

		#region constants
		/// <summary>
		/// Key under which StoreCustomSettings records the handle of the tree's selected node;
		/// GetSavedFolder reads it back to reopen that folder.
		/// </summary>
		private const string CustomerSavePath = "path";
        /// <summary>
        /// Used by SplitterLocation whenever the per-type cache holds no stored splitter position.
        /// </summary>
        private static readonly Point defaultSplitterLocation = new Point(75, 0);

		#region local variables
		/// <summary>
		/// Fallback text for the empty row; BareMinimumInit fills it from the resources, and
		/// GetEmptyItemString returns it only when no object or manager resource supplies one.
		/// </summary>
		private string emptyItemString = null;
		/// <summary>
		/// Any value other than FunctionBlocks makes ValidationRequired true, which forces the grid
		/// to reload even when the same folder is shown again.
		/// </summary>
		private ValidationStyle validationStyle = ValidationStyle.FunctionBlocks;

		private Type defaultType = null;
		private IHmiFolder rootFolder;
        
		/// <summary>
		/// Size applied by DefaultInitialize and BrowserInitialize before SetSize replaces it with
		/// a stored size.
		/// </summary>
		private const int startUpWidth = 288;
		private const int startUpHeight = 197;

		
		/// <summary>
		/// Lower bounds that SetSize clamps a restored size to.
		/// </summary>
		private const int minStartUpWidth = 50;
		private const int minStartUpHeight = 20;
		/// <summary>
		/// Height reserved for the OK/Cancel bar; SetTreeSize subtracts it from the parent height
		/// so the browser tree does not cover the bar.
		/// </summary>
		private const int okCancelHeight = 23;

		/// <summary>
		/// Set by the tree's BeforeSelect handler, FindNode, UpdateSelectedNode and
		/// SelectHandleFromTheNode; its Tag decides the New button state, the per-type folder cache
		/// and which folder the grid lists.
		/// </summary>
		private PickerNode lastSelectedFolderNode = null;

		private InstanceViewObjectPicker	instanceViewGrid = null;
		private ObjectPickerTreeView		extendedTreeView = null;
		private Splitter					splitterControl = null;

		/// <summary>
		/// Folder manager fetched by GetRootFolder on each tree rebuild.
		/// </summary>
		private IHmiObjects folderManager = null;

		private bool isArrayTagEnabled;
		private bool isStructureTagEnabled;
		/// <summary>
		/// Guards GetInitialFilter so the initial filter is looked up only once per control
		/// instance.
		/// </summary>
		private bool initialFilterRetrieved;
		/// <summary>
		/// Set by UpdateFilter and consumed by PopulateInstanceView(IHmiFolder), which reloads the
		/// grid while it is true and then clears it.
		/// </summary>
		private bool filterChanged;
		/// <summary>
		/// Set by CreateNewItem so the next folder population reloads the grid;
		/// PopulateInstanceView(IHmiFolder) always resets it at its end.
		/// </summary>
		private bool newItemAddedToCollection;
		private const string splitterControlLocation = "SplitterControlLocation";
		/// <summary>
		/// Copy of the per-type cache taken in RestoreCustomSettings. The tree and grid restore
		/// from this copy, because StoreCustomSettings clears the live cache before rewriting it.
		/// </summary>
		private Hashtable clonedSessionCacheList;
		/// <summary>
		/// Maps a Type to that type's settings hashtable; loaded lazily by GetStoredSessionCache
		/// and written back whole by SaveTables.
		/// </summary>
		private Hashtable SessionCacheTable;
		private OKCancelBar okCancelBar;
		/// <summary>
		/// True only while Start runs, so selection events raised during population neither write
		/// the folder cache nor change the integrated flag.
		/// </summary>
		private bool isStart;
		/// <summary>
		/// First type yielded by the applicable-types enumerator for defaultType; resolved once by
		/// SetCachedIntegratedType and used as the key for the last integrated object.
		/// </summary>
		private Type typeToCacheIntegratedNodes;
		/// <summary>
		/// Enumerator kept between calls; each reader calls Reset after reading so the next
		/// MoveNext returns the first element again.
		/// </summary>
		private IEnumerator integratedTypes;
		/// <summary>
		/// ApplicableTypes attributes of the edited property, computed once by GetApplicableTypes.
		/// </summary>
		private ApplicableTypes[] attributes;
		/// <summary>
		/// Device of the edited object at the previous Start; CheckDevice compares against it to
		/// decide whether the tree must be rebuilt.
		/// </summary>
		private IHmiObject oldDevice;
		/// <summary>
		/// While false, PopulateTreeWithItems rebuilds the tree completely; a change of default
		/// type or device clears it.
		/// </summary>
		private bool treePopulated;
		private PickerNode initialSelectedNode;
		/// <summary>
		/// Handle ids, as strings, of the nodes directly below the first root node after the last
		/// full build; passed to PrepareUpdatesNoClearNodes when the tree is reused.
		/// </summary>
		private ArrayList basisNodes;
		/// <summary>
		/// When true, GetFromTable returns a cached entry even though the property already has a
		/// value.
		/// </summary>
		private bool ignorePropertyHasValue;
		private bool allowEmptyItem = true;
		private ObjectPickerTypes typeOfPicker = ObjectPickerTypes.DefaultPicker;
		private string customDefinedPropertyName = string.Empty;
		private string initialFilter = string.Empty;
		/// <summary>
		/// When false, RefreshFromService keeps the current defaultType instead of asking the
		/// service for one.
		/// </summary>
		private bool typeUpdateRequired = true;
		#endregion

		#region Cache
		/// <summary>
		/// Folder whose content the grid currently shows; reselecting it skips the reload unless
		/// validation, a new item or a filter change demands one.
		/// </summary>
		private IHmiFolder previouslySelected;

        private const string pickerIsExtended = "PickerIsExtended";
		private const string pickerSize = "PickerSize";
		/// <summary>
		/// Separate keys let the browser picker and the default picker remember different sizes for
		/// the same type.
		/// </summary>
		private const string browserPickerSize = "BrowserPickerSize";

		/// <summary>
		/// When true, Populate skips the tree and fills the grid from the nearest parent,
		/// UpdateButtons does not subscribe the bar events and the Advanced button is not required.
		/// </summary>
		private bool browsingWithoutParentFolder = false;
        /// <summary>
        /// Folder given from outside, or by the service in RefreshFromService; when set, the grid
        /// lists its children directly.
        /// </summary>
        private IHmiObject parentFolder;
        
        private IHmiObjectManagerDataAccess folderManagerDataAccess = null;

        /// <summary>
        /// Last name service found; the NameService getter refreshes it whenever context is set.
        /// </summary>
        private INameService ins = null;
		#endregion

		#endregion
		#endregion
        
        #region Constructor
        /// <summary>
        /// Minimal constructor; every other option keeps its field default.
        /// </summary>
        public ObjectPickerDropDown(
			Type defType, 
			ObjectPickerTypes opType)
		{
			Init(defType, opType);
		}

		/// <summary>
		/// All options are stored before Init, because Init can create the instance grid, which is
		/// built from validationStyle and the array and structure flags.
		/// </summary>
		public ObjectPickerDropDown(
			Type defType, 
			ObjectPickerTypes opType, 
			IHmiObjectMemberSelector selector, 
			bool emptyItemRequested, 
			ValidationStyle validationStyle, 
			string customDefinedPropertyName, 
			bool browseScreenItems, 
			IHmiObject parentFolder, 
			bool isArrayTagEnabled,
			bool isStructureTagEnabled,
			bool canCreateNewObjects,
			bool browseAllDevices,
			bool typeUpdateRequired)
		{
			UserDefinedSelector=selector;
			allowEmptyItem = emptyItemRequested;
			this.validationStyle = validationStyle;
			this.customDefinedPropertyName = customDefinedPropertyName;
			browsingWithoutParentFolder = browseScreenItems;
			this.parentFolder = parentFolder;
			this.isArrayTagEnabled = isArrayTagEnabled;
			this.isStructureTagEnabled = isStructureTagEnabled;
			CanCreateNewObjects = canCreateNewObjects;
			BrowseAllDevices = browseAllDevices;
			this.typeUpdateRequired = typeUpdateRequired;
			Init(defType, opType);
		}
		#endregion Constructor

		#region Properties

        /// <summary>
        /// Get access to the name service, if available. 
        /// </summary>
        public INameService NameService
        {
            // Queries the context on each access; with no context it returns whatever an earlier
            // access stored, which may be null.
            get
            {
                if (context != null)
                {
                    ins = context.GetService(typeof(INameService)) as INameService;
                }
                return ins;
            }
        }

        public IManagerHost ManagerHost
        {
            // Resolved from the context on every access; indexing it with a Type yields the object
            // manager for that type, which most lookups below rely on.
            get { return context.GetService(typeof(IManagerHost)) as IManagerHost; }
        }


		/// <summary>
		/// Filter applied when children are listed. UpdateFilter replaces it, and
		/// PopulateInstanceView(IHmiFolder) swaps it temporarily.
		/// </summary>
		public IHmiObjectMemberSelector UserDefinedSelector
		{
			get; 
			private set;
		}

		/// <summary>
		/// Returns the raw flag stored under pickerIsExtended. StoreCustomSettings writes that flag
		/// from toggle, and toggle is true while the tree is hidden.
		/// </summary>
		public bool Extended
		{
			get
			{
				// When no extended state is stored, false is returned.
				object tmp = RestoreCustomSetting(pickerIsExtended);
				return tmp is bool && (bool)tmp;
			}
		}

		/// <summary>
		/// Starts true; DisableButtonNewIfRequired clears it for good when the info pool does not
		/// report direct creation as possible.
		/// </summary>
		private bool CanCreateNewObjects
		{
			get;
			set;
		} = true;

		public IContext ProjectContext
		{
			get
			{
				return UtahApplication.MainProjectContext;
			}
		}

		/// <summary>
		/// Folder the picker opens on, derived from the current value or from the defaults in
		/// SelectedFolderInternal.
		/// </summary>
		internal IHmiObject SelectedFolder
		{
			get 
			{
				return SelectedFolderInternal(typeContext);
			}
		}

		/// <summary>
		/// Empty when there is no folder or when it does not expose IHmiBaseInfo; otherwise its
		/// full hierarchy name, which GetSelectedPathDirectories splits.
		/// </summary>
		internal string SelectedFullPath
		{
			get
			{
				string SelectedFullPath = string.Empty;

				IHmiBaseInfo info = SelectedFolder as IHmiBaseInfo;

				if (info != null)
				{
					SelectedFullPath = info.FullHierarchyName;
				}

				return SelectedFullPath;
			}
		}
        
		/// <summary>
		/// With no default type set yet, the getter tries to derive one from the selected object,
		/// so it may stay null and be retried on later reads.
		/// </summary>
		public Type DefaultType
		{
			get
			{
				if (null == defaultType)
				{
					RetrieveTypeOfSelectedObject();
				}

				return defaultType;
			}
			set
			{
				defaultType = value;
			}
		}

		public bool BrowseAllDevices
		{
			get;
			set;
		}

		/// <summary>
		/// Setting it also pushes the style into the grid when the grid already exists.
		/// </summary>
		public ValidationStyle ValidationStyleNew
		{
			get
			{
				return validationStyle;
			}
			set
			{
				validationStyle = value;
				if (instanceViewGrid != null)
				{
					instanceViewGrid.ValidationStyleNew = validationStyle;
				}
			}
		}
		#endregion Properties

		#region Methods

		#region Override methods

		/// <summary>
		/// Clean up any resources being used.
		/// Performing some cleanup and removing references to other objects...
		/// </summary>
		protected override void Dispose(bool bDisposing)
		{
			// Handlers are detached before the cached nodes are cleared and the grid, tree and
			// device references are dropped.
			if (bDisposing)
			{
				// remove buttons (objects) and bind the methods locally
				RemoveButtons();
				UnhookEvents();
				UnHookForVisible();
				ReleaseCached();
				instanceViewGrid = null;
				extendedTreeView = null;
				oldDevice = null;
			}
			// Release any other resources used by this class
			base.Dispose(bDisposing);
		}

        /// <summary>
        /// Reentrancy guard: while a dialog key is being processed, a nested call returns false and
        /// leaves the key unhandled.
        /// </summary>
        bool inProcessDialogKey = false;
		protected override bool ProcessDialogKey(Keys keyData)
		{
            if (inProcessDialogKey)
            {
                return false;
            }

			inProcessDialogKey = true;
            try
            {
                // Enter runs selection first and is then still passed to the base handling; the
                // finally block resets the guard even when selection throws.
                if (keyData == Keys.Enter)
                {
                    OnEnterKey();
                } 

                return base.ProcessDialogKey(keyData);
            }
            finally
            {
                inProcessDialogKey = false;
            }

		}

		/// <summary>
		/// The order matters here. The context is resolved first, then the grid and the tree are
		/// created, and the default type is refreshed from attributes and then from the service.
		/// CheckDevice runs after that, and Populate last. Each of those refreshes can clear
		/// treePopulated, which makes Populate rebuild the tree. isStart spans the whole sequence.
		/// </summary>
		public override void Start(ITypeDescriptorContext newTypeContext, IContext currentContext, object value)
		{
			base.Start(newTypeContext, currentContext, value);
			if (newTypeContext.Instance is IHmiObject)
			{
				// An HMI instance brings its own context; otherwise the caller's context is used.
				context = ((IHmiObject)newTypeContext.Instance).Context;
			}
			else
			{
				context = currentContext;
			}

			isStart = true;
            visibleHappened = false;

			// Falls back to the application's manager context only when the caller passed no
			// context.
			CheckContext(currentContext);

			CreateInstanceViewGrid();
			AddTreeView();

			SetFont();
			RefreshFromAttributes();
			RefreshFromService();
			UpdateButtonStates();
			CheckDevice();

			Populate();

			SetFocusInInstanceView();

			isStart = false;

			// Window texts carry the property name, so the picker, grid and tree can be told apart
			// per property.
			string infoText = "No TypeDescriptorContext available!";
			if (newTypeContext != null && newTypeContext.PropertyDescriptor != null)
			{
				infoText = PropertyDescriptor.Name;
			}
			Text = "ObjectPickerDropDown - "+infoText;
			if(instanceViewGrid != null)
			{
				instanceViewGrid.Text = "ObjectPickerInstanceView - "+infoText;
			}
			if(extendedTreeView != null)
			{
				extendedTreeView.Text = "ObjectPickerTreeView - "+infoText;
			}
		}

		/// <summary>
		/// Settings are stored before Dispose, because Dispose clears the tree nodes and drops the
		/// controls that StoreCustomSettings reads from.
		/// </summary>
		public override void End()
		{
			base.End();
            StoreCustomSettings();
			Dispose();
		}
		#endregion

		#region Initialization


		/// <summary>
		/// The default type is resolved before anything else, and the OK/Cancel bar is added first,
		/// docked at the bottom. The picker type then chooses the init path, and a CustomPicker
		/// gets neither of the two.
		/// </summary>
		private void Init(Type defType, ObjectPickerTypes opType)
		{
            // setting type of picker
			typeOfPicker = opType;

			// init default type if given
			defaultType = defType;
			if (null == defaultType)
			{
				RetrieveTypeOfSelectedObject();
			}

            // creating main buttons
			okCancelBar = new OKCancelBar(typeOfPicker);
			okCancelBar.Dock = DockStyle.Bottom;
			Controls.Add(okCancelBar);

            // set default values
			if (typeOfPicker == ObjectPickerTypes.DefaultPicker)
			{
				DefaultInitialize();
			}
			else if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
			{
				// Makes sure a context exists, because the browser path builds the tree with it
				// straight away.
				CheckContext(context);
				BrowserInitialize();
			}

			// smart dilaog flag
			bResizeSupported = true;
		}

		/// <summary>
		/// Default picker: bar events, grid, background, visibility hook, then the startup size.
		/// </summary>
		private void DefaultInitialize()
		{
            // hook button events
			SubscribeOKCancelBarEvents();

			CustomInitialize();

			HookForVisible();
			Size = new Size(ObjectPickerDropDown.startUpWidth, ObjectPickerDropDown.startUpHeight);
		}

		private void Basic()
		{
			BareMinimumInit();
			CreateInstanceViewGrid();
		}

		/// <summary>
		/// The placeholder remains only until the resource lookup for EmptyItemString.Text replaces
		/// it.
		/// </summary>
		private void BareMinimumInit()
		{
			this.emptyItemString = "<Not defined _ Not Localized>";
			ResourceManager manager = new ResourceManager(this.GetType());
			if (manager != null)
			{
				emptyItemString = manager.GetString("EmptyItemString.Text");
			}
		}

		/// <summary>
		/// Browser picker: the tree is made visible immediately, because this picker has no grid.
		/// </summary>
		private void Browser()
		{
			AddTreeView();
			extendedTreeView.Visible = true;

			BareMinimumInit();
            SetBackgroundColors();

			TabIndex = 0;
		}

		private void CustomInitialize()
		{
			Basic();
            SetBackgroundColors();

			TabIndex = 0;
		}


		/// <summary>
		/// Initializer for the editor (referencing the selected property
		///               in the property grid)
		/// </summary>
		private void RetrieveTypeOfSelectedObject() 
		{
			if (selectedObject != null)
			{
				if(ObjectInstance is IHmiObject) /// For Animation selected object is always IHmiObject.
				{	
					defaultType=((IHmiObject)this.ObjectInstance).HmiType;
				}
			}
			else if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
			{
				defaultType = TypeResolver.Project;
			}
		}

		/// <summary>
		/// BrowseAllDevices is forced true, so PopulateTreeWithItems rebuilds the browser tree on
		/// every population.
		/// </summary>
		private void BrowserInitialize()
		{
			Browser();
			BrowseAllDevices = true;
			Size = new Size(ObjectPickerDropDown.startUpWidth, ObjectPickerDropDown.startUpHeight);
			SetTreeSize();

			HookForVisible();
		}
		#endregion

        private bool buttonEventsInitialized = false;
		/// <summary>
		/// buttonEventsInitialized keeps repeated calls (UpdateButtons runs on every show) from
		/// attaching the handlers twice; New and Advanced are wired only for non-browser pickers.
		/// </summary>
		private void SubscribeOKCancelBarEvents()
		{
            if ((okCancelBar != null) && (!buttonEventsInitialized))
            {
                okCancelBar.OKClicked += new EventHandler(btnOKCancel_OKClicked);
                okCancelBar.CancelClicked += new EventHandler(btnOKCancel_CancelClicked);

                buttonEventsInitialized = true;

                if (CanSubscribeNewAndAdvanced())
                {
                    okCancelBar.AdvancedClick += new EventHandler(AdvancedButton_Click);
                    okCancelBar.NewClick += new EventHandler(NewObjectButton_Click);
                }
            }
		}

		private bool CanSubscribeNewAndAdvanced()
		{
			bool retValue = false;

			if (typeOfPicker != ObjectPickerTypes.BrowserPicker)
			{
				retValue = true;
			}

			return retValue;
		}

		
		/// <summary>
		/// With a parent, the tree takes the parent's width and its height minus the bar; without
		/// one, it takes this control's size.
		/// </summary>
		private void SetTreeSize()
		{
			if (extendedTreeView != null)
			{
				if (Parent != null)
				{
					extendedTreeView.Size = new Size(Parent.Width, Parent.Height - ObjectPickerDropDown.okCancelHeight);
				}
				else
				{
					extendedTreeView.Size = Size;
				}
				extendedTreeView.Location = new Point(0, 0);
			}
		}

        private void SetBackgroundColors()
        {
            this.BackColor = Color.Gainsboro; 
        }

		/// <summary>
		/// Removing a handler that was never added has no effect, so all four are detached
		/// regardless of picker type.
		/// </summary>
		private void RemoveButtons()
		{
			if (okCancelBar != null)
			{
				okCancelBar.AdvancedClick -= new EventHandler(AdvancedButton_Click);
				okCancelBar.NewClick -= new EventHandler(NewObjectButton_Click);
				okCancelBar.OKClicked -= new EventHandler(btnOKCancel_OKClicked);
				okCancelBar.CancelClicked -= new EventHandler(btnOKCancel_CancelClicked);
			}
		}

		/// <summary>
		/// Drops the node id list, the tree nodes and the cloned settings; the persisted session
		/// table itself is kept.
		/// </summary>
		private void ReleaseCached()
		{
			if (basisNodes != null)
			{
				basisNodes.Clear();
				basisNodes = null;
			}
			if(extendedTreeView != null)
			{
				extendedTreeView.Nodes.Clear();
			}

			if (clonedSessionCacheList != null)
			{
				clonedSessionCacheList.Clear();
				clonedSessionCacheList = null;
			}
		}

        private void HookForVisible()
		{
			VisibleChanged += new EventHandler(this.OnChangingVisible);
		}

		private void UnHookForVisible()
		{
			VisibleChanged -= new EventHandler(this.OnChangingVisible);
		}

		private void UnhookEvents()
		{
			UnHookInstanceGridEvents();
			UnHookTreeEvents();
		}

		/// <summary>
		/// Grid key and double-click events live on the first body's BaseControl, not on the grid
		/// itself.
		/// </summary>
		private void UnHookInstanceGridEvents()
		{
			if (instanceViewGrid != null && instanceViewGrid.Bodies[0] != null)
			{
				instanceViewGrid.Bodies[0].BaseControl.KeyDown -= new KeyEventHandler(OnInstanceViewKeyDown);
				instanceViewGrid.Bodies[0].BaseControl.DoubleClick -= new EventHandler(this.OnInstanceViewDoubleClick);
			}
		}

		private void HookInstanceGridEvents()
		{
			if (instanceViewGrid != null && instanceViewGrid.Bodies[0] != null)
			{
				instanceViewGrid.Bodies[0].BaseControl.KeyDown += new KeyEventHandler(OnInstanceViewKeyDown);
				instanceViewGrid.Bodies[0].BaseControl.DoubleClick += new EventHandler(this.OnInstanceViewDoubleClick);
			}
		}

		private void OnInstanceViewDoubleClick(object sender, EventArgs e)
		{
			OnEnterKeyOrOKButton();
		}
		
		/// <summary>
		/// The double-click handler exists only for the browser picker, matching HookTreeEvents.
		/// </summary>
		private void UnHookTreeEvents()
		{
			if (extendedTreeView != null)
			{
				extendedTreeView.BeforeSelect -= new TreeViewCancelEventHandler(this.extendedTreeView_BeforeSelect);
				extendedTreeView.AfterSelect -= new TreeViewEventHandler(this.ExtendedTree_AfterSelect);
				extendedTreeView.VisibleChanged -= new EventHandler(this.extendedTreeView_VisibleChanged);
				if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
				{
					extendedTreeView.DoubleClick -= new EventHandler(this.extendedTreeView_DoubleClick);
				}
			}
		}

		/// <summary>
		/// AddTreeView always unhooks before calling this, so each handler is attached once even
		/// though AddTreeView runs in both Init and Start.
		/// </summary>
		private void HookTreeEvents()
		{
            if (extendedTreeView != null)
			{
                extendedTreeView.VisibleChanged += new EventHandler(this.extendedTreeView_VisibleChanged);
                extendedTreeView.BeforeSelect += new TreeViewCancelEventHandler(this.extendedTreeView_BeforeSelect);
                extendedTreeView.AfterSelect += new TreeViewEventHandler(this.ExtendedTree_AfterSelect);
                if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
                {
                    extendedTreeView.DoubleClick += new EventHandler(this.extendedTreeView_DoubleClick);
                }
			}
		}

		#region Event handling
		private bool visibleHappened;
        /// <summary>
        /// On a show with a parent, the buttons are refreshed and the grid settings restored. A
        /// later hide stores the settings once, and visibleHappened prevents a second store. Start
        /// resets the flag.
        /// </summary>
        private void OnChangingVisible(object sender, EventArgs args)
        {
			if (Parent != null && Visible)
			{
				UpdateButtons();
				DisableButtonNewIfRequired();

				if (lastSelectedFolderNode != null)
				{
					EnableButtonNew(lastSelectedFolderNode.Tag);
				}

				EnableButtonAdvanced();
				RestoreSettingsForInstanceViewGrid();

				visibleHappened = true;
			}
			else
			{
				if (visibleHappened)
				{
					StoreCustomSettings();
					visibleHappened = false;
				}
			}
        }

		private void RestoreSettingsForInstanceViewGrid()
		{
			if (instanceViewGrid != null && clonedSessionCacheList != null)
			{
				instanceViewGrid.RestoreSettings(clonedSessionCacheList);
			}
		}

		/// <summary>
		/// Enter selects only when the floating button is not focused; that case is handled through
		/// ProcessDialogKey, which opens properties. Escape closes without a selection.
		/// </summary>
		private void OnInstanceViewKeyDown(object sender, KeyEventArgs args)
		{
			if (args.KeyData == Keys.Enter)
			{
				if (instanceViewGrid != null && !instanceViewGrid.IsFloatingButtonFocused)
				{
					OnEnterKeyOrOKButton();
				}
			}
			else if (args.KeyData == Keys.Escape)
			{
				CloseEditor();
			}
		}

		/// <summary>
		/// Skipped for parentless browsing, where no tree folder drives the New and Advanced
		/// buttons.
		/// </summary>
		private void UpdateButtons()
		{
			if (browsingWithoutParentFolder == false && Parent != null && Parent.Controls != null)
			{
				SubscribeOKCancelBarEvents();
			}
		}
        /// <summary>
        /// Only a boolean true for DirectNewPossible of defaultType in the info pool keeps New
        /// enabled. Anything else disables it and clears CanCreateNewObjects, so later calls take
        /// the plain disable branch. Without an info pool nothing changes.
        /// </summary>
        private void DisableButtonNewIfRequired()
        {
            if (typeOfPicker == ObjectPickerTypes.DefaultPicker)
            {
				if (CanCreateNewObjects)
				{
					IInfoPool pool = GetInfoPool();

					if (pool != null)
					{
						object isNewAllowed = pool.GetManagerInformation(defaultType)["DirectNewPossible"];
						if (okCancelBar != null && okCancelBar.NewObjectButton != null && isNewAllowed is bool && (bool)isNewAllowed == true)
						{
							okCancelBar.NewObjectButton.Enabled = true;
							CanCreateNewObjects = true;
						}
						else if (okCancelBar != null && okCancelBar.NewObjectButton != null)
						{
							okCancelBar.NewObjectButton.Enabled = false;
							CanCreateNewObjects = false;
						}
					}
				}
                else if (okCancelBar != null && okCancelBar.NewObjectButton!= null)
                {
                    okCancelBar.NewObjectButton.Enabled = false;
                }
            }          
        }

        /// <summary>
        /// Null when there is no project context or the project is not an IHmiProject.
        /// </summary>
        private IInfoPool GetInfoPool()
		{
			IInfoPool infoPool = null;

			if (ProjectContext != null)
			{
				IHmiProject project = ProjectContext.Project as IHmiProject;
				
				if (project != null)
				{
					infoPool = project.ManagersInfoPool;
				}
			}

			return infoPool;
		}

		private void btnOKCancel_OKClicked(object sender, EventArgs args)
		{
			OnEnterKeyOrOKButton();
		}

		private void btnOKCancel_CancelClicked(object sender, EventArgs args)
		{
			CloseEditor();
		}

		/// <summary>
		/// An empty handle leaves selectedObject unchanged and only shows a message, yet the editor
		/// still closes.
		/// </summary>
		private void SelectNewObject(HmiObjectHandle handle)
		{
			if (handle != HmiObjectHandle.Empty)
			{
				selectedObject = handle;
			}
			else
			{
				string emptyHandleMessage = "No item selected!";
				DisplayError(emptyHandleMessage);
			}

			CloseEditor();
		}

		/// <summary>
		/// With the grid's floating button focused, Enter opens the item properties instead of
		/// confirming the selection.
		/// </summary>
		private void OnEnterKey()
		{
			if(instanceViewGrid != null)
			{
			   if(instanceViewGrid.IsFloatingButtonFocused)
				{
					instanceViewGrid.PropertiesOfItems();
					return;
				}
			}

			OnEnterKeyOrOKButton();
		}

		/// <summary>
		/// The default picker selects from the grid, and only when the grid allows a selection;
		/// every other picker type selects the tree's current node.
		/// </summary>
		private void OnEnterKeyOrOKButton()
		{
			if (instanceViewGrid != null && instanceViewGrid.CanSelect() && typeOfPicker == ObjectPickerTypes.DefaultPicker)
			{
				SelectNewHandleOrFolder();
			}
			else if (typeOfPicker != ObjectPickerTypes.DefaultPicker)
			{
				SelectNewHandleFromTheTreeView();
			}
		}

		/// <summary>
		/// Only ever disables Advanced, when the control is not hosted in a DropDownHolder;
		/// enabling is left to the bar.
		/// </summary>
		private void EnableButtonAdvanced()
		{
			if (!(Parent is DropDownHolder))
			{
				if(okCancelBar != null && okCancelBar.AdvancedButton != null)
				{
					okCancelBar.AdvancedButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// With creation allowed, a handle tag and a name service, New follows whether the type may
		/// be created under that folder. A non-handle tag or a missing name service leaves the
		/// button as it was.
		/// </summary>
		private void EnableButtonNew(object selFolderHandleObject)
		{
            if (okCancelBar != null && okCancelBar.NewObjectButton != null && CanCreateNewObjects && selFolderHandleObject is HmiObjectHandle && NameService != null)
            {
                okCancelBar.NewObjectButton.Enabled = NameService.CheckIfTypeIsValid4Parent((HmiObjectHandle)selFolderHandleObject, defaultType);
            }
			else if (okCancelBar != null && okCancelBar.NewObjectButton != null && !CanCreateNewObjects)
			{
				okCancelBar.NewObjectButton.Enabled = false;
			}
		}

		private void SelectNewHandleFromTheTreeView() 
		{
			PickerNode actList = extendedTreeView.SelectedNode as PickerNode;

			SelectHandleFromTheNode(actList);
		}

		/// <summary>
		/// Folder-like rows open that folder in the tree and grid instead of being chosen. A leaf
		/// row is committed, and its object and folder are then cached per type after the editor
		/// has already been asked to close.
		/// </summary>
		private void SelectNewHandleOrFolder()  
		{
			IHmiObject currentlySelectedObject = instanceViewGrid.FocusedHmiObject;

			if (currentlySelectedObject != null)
			{
				if (IsFolderOrParent(currentlySelectedObject))
				{
					SelectNewFolder(currentlySelectedObject);
				}
				else
				{
					SelectNewHandle();
					CacheSelectedObjectPerType();
                    
					if (lastSelectedFolderNode != null)
					{
						CacheSelectedFolderPerType(lastSelectedFolderNode.Tag, TypeToUse());
					}
				}
			}
		}

		/// <summary>
		/// A folder is always navigable. Another object with children counts as a folder only if it
		/// implements IHmiTypeConvertTo and cannot convert to the tag type. A structure convertible
		/// to a tag stays selectable as a value.
		/// </summary>
		private bool IsFolderOrParent(IHmiObject currentlySelectedObject)
		{
			bool retVal = false;

			if (currentlySelectedObject != null)
			{
				if (currentlySelectedObject is IHmiFolder)
				{
					retVal = true;
				}
				else
				{
					IHmiBaseInfo theInfoObject = currentlySelectedObject as IHmiBaseInfo;
					if (theInfoObject != null && theInfoObject.HasChildren(null))
					{
						ArrayList arrayListToConvert= new ArrayList();
						arrayListToConvert.Add(TypeResolver.Tag);
						if (currentlySelectedObject is IHmiTypeConvertTo && 
							!((IHmiTypeConvertTo)currentlySelectedObject).CanConvertTo(null, arrayListToConvert))
						{
							retVal = true;
						}
					}
				}
			}

			return retVal;
		}


		/// <summary>
		/// A real folder is searched by its handle and any other container by the object itself,
		/// matching the comparisons in FindNode. CheckIfExpanded first loads the children of a
		/// collapsed node, so the search below it can succeed.
		/// </summary>
		private void SelectNewFolder(IHmiObject newFolderToSelect)
		{
			if (newFolderToSelect != null)
			{
				// unselect node -> de-select BUGID 309293 (1.9 c)
				if (lastSelectedFolderNode != null && lastSelectedFolderNode.Parent != null)
				{
					lastSelectedFolderNode.Parent.Expand();
				}
				
				object handle = null;
				if (newFolderToSelect is IHmiFolder)
				{
					handle = newFolderToSelect.Handle;
				}
				else
				{
					handle = newFolderToSelect;
				}

				CheckIfExpanded();

				// search and select ...
				if (lastSelectedFolderNode != null)
				{
					this.FindNode(lastSelectedFolderNode.Nodes, handle);
				}
				else if (extendedTreeView != null)
				{
					this.FindNode(extendedTreeView.Nodes, handle);
				}

				// check if we have to refresh
				if (!extendedTreeView.Visible)
				{
					PopulateInstanceView(handle);
				}

				if (lastSelectedFolderNode != null)
				{
					EnableButtonNew(lastSelectedFolderNode.Tag);

					CacheSelectedFolderPerType(lastSelectedFolderNode.Tag, TypeToUse());

					// set the last selected
					extendedTreeView.IgnoreExpandHandler = true;	// BUGID 373061
					extendedTreeView.SelectedNode = (TreeNode)lastSelectedFolderNode;
					extendedTreeView.IgnoreExpandHandler = false;
				}
			}
		}

		/// <summary>
		/// Convertible objects go through the property's TypeConverter. Other non-folder objects
		/// use their own handle, or Empty when its id equals the empty id. Folders leave
		/// selectedObject unchanged. ValueChanged is raised and the editor closes in every case.
		/// </summary>
		private void SelectNewHandle()
		{
			IHmiObject currentlySelectedObject = instanceViewGrid.FocusedHmiObject;
			if (currentlySelectedObject != null)
			{
				HmiObjectHandle result = HmiObjectHandle.Empty;
				
				// first check conversion..
				if ((currentlySelectedObject is IHmiTypeConvertTo) && CanConvertToTagHandle(currentlySelectedObject))
				{
					result = ConvertToTagHandle(currentlySelectedObject);
					if (result != HmiObjectHandle.Empty)
					{
						selectedObject = result;
					}
				}
				else if (!(currentlySelectedObject is IHmiFolder))
				{
					IHmiObject hmiObject = currentlySelectedObject as IHmiObject;
					if (hmiObject != null)
					{
						if (HmiObjectHandle.Empty.Id == hmiObject.Handle.Id)
						{
							selectedObject =  HmiObjectHandle.Empty;
						}
						else
						{
							selectedObject = hmiObject.Handle;
						}
					}
				}
			}

			RaiseValueChangedEvent(this, new EventArgs());

			CloseEditor();
		}

		/// <summary>
		/// Prefers the converter of the UITypeAdapter, then the property descriptor's; without
		/// either, or without a type context, conversion is refused.
		/// </summary>
		private bool CanConvertToTagHandle(object s7Symbol)
		{
			bool result = false;

			if (typeContext != null)
			{
				UITypeAdapter.UITypeAdapter theUiTypeAdapter = typeContext as UITypeAdapter.UITypeAdapter;
				TypeConverter theAssociatedConvertor = null;
				if (theUiTypeAdapter != null)
				{
					theAssociatedConvertor = theUiTypeAdapter.TypeConverter;
				}
				else if (typeContext.PropertyDescriptor != null)
				{
					theAssociatedConvertor = typeContext.PropertyDescriptor.Converter;
				}

				if (theAssociatedConvertor != null)
				{
					result = theAssociatedConvertor.CanConvertFrom(typeContext, s7Symbol.GetType());
				}

			}

			return result;
		}

		/// <summary>
		/// Uses the same converter lookup as CanConvertToTagHandle; an empty result is logged as an
		/// error on the debugging channel and returned unchanged.
		/// </summary>
		private HmiObjectHandle ConvertToTagHandle(object s7Symbol)
		{
			HmiObjectHandle result = HmiObjectHandle.Empty;
			UITypeAdapter.UITypeAdapter theUiTypeAdapter = typeContext as UITypeAdapter.UITypeAdapter;
			TypeConverter theAssociatedConvertor = null;
			if (theUiTypeAdapter != null)
			{
				theAssociatedConvertor = theUiTypeAdapter.TypeConverter;
			}
			else if (typeContext.PropertyDescriptor != null)
			{
				theAssociatedConvertor = typeContext.PropertyDescriptor.Converter;
			}

			if (theAssociatedConvertor != null)
			{
				result = (HmiObjectHandle)theAssociatedConvertor.ConvertFrom(typeContext, CultureInfo.CurrentCulture, s7Symbol);

				if (result == HmiObjectHandle.Empty)
				{
					ErrorService.AddMessage(this, OutputChannels.Debugging, 6, MessageLevels.Error, new MultiLanguageString("Over64KBoundary", typeof(ObjectPickerDropDown)), null, null, string.Empty, this, null);
				}
			}
			return result;
		}


		/// <summary>
		/// A collapsed folder node has its children rebuilt shallowly from the child collection
		/// filtered by UserDefinedSelector, so FindNode can reach them.
		/// </summary>
		private void CheckIfExpanded()
		{
			if (lastSelectedFolderNode != null && !lastSelectedFolderNode.IsExpanded && lastSelectedFolderNode.Tag != null &&
                lastSelectedFolderNode.Tag is IHmiBaseInfo)
			{
				lastSelectedFolderNode.Nodes.Clear();
                IHmiObjectMemberSelector selector = UserDefinedSelector;
                IHmiObjectCollection children = ((IHmiBaseInfo)lastSelectedFolderNode.Tag).GetChildCollection(selector, null, typeContext);
				extendedTreeView.PopulateIntegratedObjectsShallow(lastSelectedFolderNode, children, null, null, selector, null, typeContext);
			}
		}

		/// <summary>
		/// The node is recorded before the selection completes, so later handlers and New-button
		/// checks see the node being selected.
		/// </summary>
		private void extendedTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs args)
		{
			// must be set here to override standard solution - because Folders can have children!
			SetLastSelectedNode(args.Node as PickerNode);

			SetLastSelectedNodeIntegratedFlag(args.Node as PickerNode);
		}
        
        /// <summary>
        /// Every selection updates the New button and the per-type folder cache; only the default
        /// picker also refreshes the grid.
        /// </summary>
        private void ExtendedTree_AfterSelect(object sender, TreeViewEventArgs e) 
		{
			if (e.Node != null)
			{
				EnableButtonNew(e.Node.Tag);
				CacheSelectedFolderPerType(e.Node.Tag, TypeToUse());
				if (typeOfPicker == ObjectPickerTypes.DefaultPicker)
				{
					PopulateInstanceView(e.Node.Tag);
				}
			}
		}

		/// <summary>
		/// The flag is static and shared by all pickers; it is not touched while Start populates.
		/// </summary>
		private void SetLastSelectedNodeIntegratedFlag(PickerNode node)
		{
			if (!isStart && node != null)
			{
				isLastSelectedNodeIntegrated = node.IsIntegrated;
			}
		}

		private void SetLastSelectedNode(PickerNode node)
		{
			lastSelectedFolderNode = node;
		}

		/// <summary>
		/// Browsing type used as the cache key; currently always defaultType.
		/// </summary>
		private Type TypeToUse()
		{
			Type typeToUse = defaultType;
			return typeToUse;
		}

		/// <summary>
		/// Uses the node under the mouse pointer rather than SelectedNode, so a double-click on
		/// whitespace selects nothing.
		/// </summary>
		private void extendedTreeView_DoubleClick(object sender, EventArgs e)
		{
			PickerNode actList = GetNodeFromMousePosition();
			SelectHandleFromTheNode(actList);
		}

		/// <summary>
		/// Tags that are neither handles nor HMI objects yield Empty, which SelectNewObject reports
		/// as no selection.
		/// </summary>
		private void SelectHandleFromTheNode(PickerNode aktNode)
		{
			
			if (aktNode != null)
			{
				// A node carrying an object rather than a handle contributes the object's handle.
				HmiObjectHandle theHmiHandle = HmiObjectHandle.Empty;
				if (aktNode.Tag is HmiObjectHandle)
				{
					theHmiHandle = (HmiObjectHandle)aktNode.Tag;
				}
				else if (aktNode.Tag is IHmiObject)
				{
					theHmiHandle = ((IHmiObject)aktNode.Tag).Handle;
				}

				SelectNewObject(theHmiHandle);

				SetLastSelectedNode(aktNode);
			}
		}

		/// <summary>
		/// Control.MousePosition is in screen coordinates and is converted to the tree's client
		/// coordinates before hit-testing.
		/// </summary>
		private PickerNode GetNodeFromMousePosition()
		{
			Point theCurrentPosition= ((Control)extendedTreeView).PointToClient(Control.MousePosition);
			return extendedTreeView.GetNodeAt(theCurrentPosition.X, theCurrentPosition.Y) as PickerNode;
		}

		/// <summary>
		/// The browser tree is resized to its parent on every visibility change; the grid gets
		/// focus in both cases.
		/// </summary>
		private void extendedTreeView_VisibleChanged(object sender, EventArgs e)
		{
			if(typeOfPicker == ObjectPickerTypes.BrowserPicker)
			{
				SetTreeSize();
			}

			if(Visible)
			{
				SetFocusInInstanceView();
			}
			else
			{
				SetFocusInInstanceView();
			}
		}
		#endregion Event handling

        #region Display methods
		/// <summary>
		/// Shown at information level with an OK button; nothing is shown when the context offers
		/// no IUIErrorService.
		/// </summary>
		private void DisplayError(string errorString)
		{
			IUIErrorService errorService = context.GetService(typeof(IUIErrorService)) as IUIErrorService;

			if (errorService != null)
			{
				errorService.DisplayErrorMessage(null, MessageBoxButtons.OK, UIErrorServiceLevel.Information, "", errorString);
			}
		}

		#endregion

		#region Methods, that try to resolve allowed/restricted types and filters
        /// <summary>
        /// The service may exclude the property completely. Otherwise it supplies the default type
        /// (only when typeUpdateRequired), parentless browsing with its parent folder, the array
        /// and structure flags, and the filter. A changed default type clears treePopulated so
        /// Populate rebuilds.
        /// </summary>
        private void RefreshFromService()
        {
            IApplicableTypes service = typeContext.GetService(typeof(IApplicableTypes)) as IApplicableTypes;
            if (service != null)
            {
                string propName=((UITypeAdapter.UITypeAdapter)typeContext).PropertyName;

				if (ShouldIgnoreForThisProperty(service, propName))
				{
					return;
				}

				if (typeUpdateRequired)
				{
					Type type = defaultType;
					defaultType = service.DefaultType(propName);
					if (type != defaultType)
					{
						treePopulated = false;
					}
				}

                this.browsingWithoutParentFolder=service.BrowsingWithoutParentFolder(propName, defaultType);
                if (browsingWithoutParentFolder)
                {
                    this.parentFolder = service.ParentFolder(defaultType);
                }
                
				isArrayTagEnabled = service.IsArrayTagEnabled(defaultType);
				isStructureTagEnabled = service.IsStructureTagEnabled(defaultType);

                UpdateFilter(service);
            }
        }

        /// <summary>
        /// The selector is cleared first, so the XOR reduces to "tmp != null". A service filter, or
        /// else an initial filter, becomes the selector and sets filterChanged; with neither, the
        /// selector stays null and filterChanged is false.
        /// </summary>
        private void UpdateFilter(IApplicableTypes objectPickerService)
        {
            string propertyName=string.Empty;
            UserDefinedSelector = null;
            if (typeContext is UITypeAdapter.UITypeAdapter)
            {
                propertyName = ((UITypeAdapter.UITypeAdapter)typeContext).PropertyName;
            }
            else
            {
                // Reading the descriptor name is guarded: memory and stack exhaustion propagate,
                // and any other failure is logged, which leaves the name empty and skips
                // filtering.
                try 
                {
                    propertyName = typeContext.PropertyDescriptor.Name;
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (Exception e) 
                {
                    ErrorService.AddMessageToLogFile(this, e);
                }
            }

            if (propertyName != null && 0 < propertyName.Length)
            {
                IHmiObjectMemberSelector tmp = objectPickerService.GetFilter(((UITypeAdapter.UITypeAdapter)typeContext).PropertyName, defaultType);

                if (tmp == null)
                {
                    string initFilter = GetInitialFilter();
                    if ((initFilter != null) && (0 < initFilter.Length))
                    {
                        tmp = new MemberSelector(new ExcludeFilter(false, false, true),
                                                 new StringFilter(initFilter),
                                                 null);
                    }
                }

                filterChanged = (UserDefinedSelector == null) ^ (tmp == null);
                if (!filterChanged && tmp != null)
                {
                    string currentFilter= UserDefinedSelector.FilterString;
                    string neueFilter = tmp.FilterString;

                    filterChanged = !currentFilter.Equals(neueFilter);
                    if (filterChanged)
                    {
                        UserDefinedSelector = tmp;
                    }
                }
                else if (filterChanged && tmp != null)
                {
                    UserDefinedSelector = tmp;
                }
            }
        }

		/// <summary>
		/// Only services that also implement IApplicableTypesExtended can exclude a property.
		/// </summary>
		private bool ShouldIgnoreForThisProperty(IApplicableTypes objectPickerService, string propertyName)
		{
			bool returnValue = false;

			IApplicableTypesExtended serviceExtended = objectPickerService as IApplicableTypesExtended;

			if (serviceExtended != null)
			{
				returnValue = serviceExtended.ShouldIgnoreForProperty(propertyName);
			}

			return returnValue;
		}

		/// <summary>
		/// Resolved once, against the defaultType current at the first call; later type changes
		/// reuse the cached value.
		/// </summary>
		private string GetInitialFilter()
		{
			if (!initialFilterRetrieved)
			{
				initialFilterRetrieved = true;
				initialFilter = HmiObjectCreator.RetrieveInitialFilter(defaultType, typeContext);
			}

			return initialFilter;
		}

        /// <summary>
        /// Advanced is required only when a tree exists to expand, which is not the case for
        /// parentless browsing.
        /// </summary>
        private void UpdateButtonStates()
        {
            if (okCancelBar != null && (typeOfPicker != ObjectPickerTypes.BrowserPicker))
            {
                okCancelBar.AdvancedButtonRequired = (!browsingWithoutParentFolder);
            }
        }
        #endregion

        #region Properties

        #region Store/Load Settings
        /// <summary>
        /// The per-type cache is cleared and rewritten from the current toggle, size, splitter,
        /// tree and grid state. A selected node without a handle tag stores Empty as the saved
        /// path. The whole session table is saved even when no cache was available.
        /// </summary>
        private void StoreCustomSettings()
        {
			Hashtable cache = GetStoredSessionCache();

			if (cache!=null)
			{
				cache.Clear();

                cache.Add(pickerIsExtended, toggle);

                if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
                {
                    cache.Add(browserPickerSize, Size);
                }
                else
                {
                    cache.Add(pickerSize, Size);
                }

                if (splitterControl != null)
                {
						cache.Add(splitterControlLocation, splitterControl.Location);
                }

                if (extendedTreeView != null)
                {
                    extendedTreeView.StoreSettings(cache, typeOfPicker);

					if (extendedTreeView.SelectedNode != null)
					{
						if (extendedTreeView.SelectedNode.Tag is HmiObjectHandle)
						{
							HmiObjectHandle handle = (HmiObjectHandle)extendedTreeView.SelectedNode.Tag;
							cache.Add(CustomerSavePath, handle);
						}
						else
						{
							cache.Add(CustomerSavePath, HmiObjectHandle.Empty);
						}
					}
                }

                if (instanceViewGrid != null)
                {
                    instanceViewGrid.StoreSettings(cache);
                }
			}

			SaveTables();
		}

		/// <summary>
		/// Persists the full type-to-settings table under one product-specific key.
		/// </summary>
		private void SaveTables()
		{
			ICustomizationService service = UtahApplication.MainProjectContext.GetService(typeof(ICustomizationService)) as ICustomizationService; 

			if (service != null)
			{
				service.SaveSetting(CustomizationTypes.ProductSpecific, "SessionCacheTable", SessionCacheTable);
			}
		}

		/// <summary>
		/// returns the stored cache-hashtable for the selected type
		/// </summary>
		/// <returns></returns>
		private Hashtable GetStoredSessionCache()
		{
			Hashtable cache = null;

			if (SessionCacheTable == null)
			{
				ICustomizationService service = UtahApplication.MainProjectContext.GetService(typeof(ICustomizationService)) as ICustomizationService;

				if (service != null )
				{
					SessionCacheTable = (Hashtable)service.GetSetting(CustomizationTypes.ProductSpecific, "SessionCacheTable", false);

					if (SessionCacheTable == null)
					{
						SessionCacheTable = new Hashtable();
					}
				}
			}

			if (SessionCacheTable != null && null != DefaultType && SessionCacheTable.Contains(DefaultType))
			{
				cache = (Hashtable)SessionCacheTable[DefaultType];
			}

			if (cache == null)
			{
				Type t = DefaultType;
				if(null != t)
				{
					cache = new Hashtable();
					SessionCacheTable.Add(DefaultType, cache);
				}
			}

			return cache;
		}

		/// <summary>
		/// Visibility and size are applied from the live cache before it is cloned for the tree and
		/// grid.
		/// </summary>
		private void RestoreCustomSettings()
		{
			SetTreeVisible();
			SetSize();

            Hashtable cache = GetStoredSessionCache();
			clonedSessionCacheList = null;
            if (cache != null)
            {
				clonedSessionCacheList = cache.Clone() as Hashtable;
				
				if (extendedTreeView != null)
                {
					extendedTreeView.RestoreSettings(clonedSessionCacheList, typeOfPicker);
                }
            }
        }

        /// <summary>
        /// Null for a missing key or when there is no per-type cache.
        /// </summary>
        private object RestoreCustomSetting(object key)
        {
            Hashtable cache = GetStoredSessionCache();
            if(cache != null && key!=null && cache.Contains(key) )
            {
                return cache[key];
            }
            return null;
        }

		/// <summary>
		/// The browser picker always shows its tree. The default picker shows it only when the
		/// stored flag is false; with nothing stored, toggle stays true and the tree and splitter
		/// start hidden.
		/// </summary>
		private void SetTreeVisible()
		{
			toggle = true;
			if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
			{
				toggle = false;
			}
			else
			{
				object tmp = RestoreCustomSetting(pickerIsExtended);
				if (tmp != null)
				{
					toggle = (bool) tmp;
				}
			}

			extendedTreeView.Visible = splitterControl.Visible = !toggle;
			this.SetExtended(extendedTreeView.Visible);
		}

        /// <summary>
        /// The stored size replaces the current one and is clamped to the minimum, e.g. a stored
        /// 30x10 becomes 50x20.
        /// </summary>
        private void SetSize()
        {
            Size size = Size;
			string sizeKey = pickerSize;
			if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
			{
				sizeKey = browserPickerSize;
			}

            object tmp = RestoreCustomSetting(sizeKey);
            if (tmp != null)
            {
                size = (Size)tmp;
            }

            if (size.Height < ObjectPickerDropDown.minStartUpHeight)
            {
                size.Height = ObjectPickerDropDown.minStartUpHeight;
            }
            if (size.Width < ObjectPickerDropDown.minStartUpWidth)
            {
                size.Width = ObjectPickerDropDown.minStartUpWidth;
            }
            Size = size;
        }
        #endregion

        /// <summary>
        /// The stored point, or (75, 0) when nothing is stored.
        /// </summary>
        private Point SplitterLocation
        {
            get
            {
                object tmp = RestoreCustomSetting(splitterControlLocation);
                if (tmp == null)
                {
                    tmp = defaultSplitterLocation;
                }
                return (Point)tmp;
            }
        }

        /// <summary>
        /// Resolves the current value, accepting a handle or an object, and treats deleted or
        /// destroyed objects as no value.
        /// </summary>
        private IHmiObject HmiObjectFromSelectedValue
        {
            get
            {
                IHmiObject returnValue = null;
                if (Value is HmiObjectHandle)
                {
                    returnValue = ((HmiObjectHandle)this.Value).GetHmiObject(context);
                }
                else if (Value is IHmiObject)
                {
                    returnValue = Value as IHmiObject;
                }

                IHmiObjectState state = returnValue as IHmiObjectState;
                if (state != null)
                {
                    if (state.Deleted || state.Destroyed)
                    {
                        returnValue = null;
                    }
                }

                return returnValue;
            }
        }

		/// <summary>
		/// Static, so the flag set by one picker's tree selection is seen by every picker instance.
		/// </summary>
		private static bool isLastSelectedNodeIntegrated = false;

		/// <summary>
		/// A value on the current device (device handle ids compared) opens its nearest folder
		/// ancestor. Otherwise the default system folder is used, replaced by a saved folder on the
		/// same device, and lastly by a guessed system folder. The handle is resolved through
		/// ManagerHost.
		/// </summary>
		private IHmiObject SelectedFolderInternal(ITypeDescriptorContext typeDescriptorContext)
		{
			IHmiObject folder = null;

			if (this.PropertyHasValue && Value is HmiObjectHandle)
			{
				IHmiObject valueAsHmiObject = HmiObjectFromSelectedValue;
				IHmiObject currentDevice = CurrentDevice;
				if (valueAsHmiObject != null && currentDevice != null && valueAsHmiObject.Device != null)
				{
					if (valueAsHmiObject.Device.Handle.Id == currentDevice.Handle.Id)
					{
						folder = ParentFolder(valueAsHmiObject);
					}
				}
			}
			// now check default
			if (folder == null || ((IHmiObjectState)folder).Deleted || ((IHmiObjectState)folder).Destroyed)
			{
				HmiObjectHandle defaultHandle = this.GetDefaultSystemFolder();
				defaultHandle = this.GetSavedFolder(defaultHandle);

				if (defaultHandle == HmiObjectHandle.Empty  && context != null)
				{
					defaultHandle = GuessSystemFolder;
				}

				// now we can get the item
				if (defaultHandle != HmiObjectHandle.Empty && context != null)
				{
					folder = defaultHandle.GetHmiObject(ManagerHost);	// ManagerHost, use the right device
				}
			}

			return folder;
		}

		/// <summary>
		/// A stored handle is used only when it resolves to a folder on the current device;
		/// otherwise the given handle passes through.
		/// </summary>
		private HmiObjectHandle GetSavedFolder(HmiObjectHandle handle)
		{
			object savedFolder = RestoreCustomSetting(CustomerSavePath);

			if (savedFolder is HmiObjectHandle)
			{
				IHmiFolder vFolder = ((HmiObjectHandle)savedFolder).GetHmiObject(this.Context) as IHmiFolder;
				// test if Device is the same!
				if (vFolder != null && vFolder.Device == this.CurrentDevice)
				{
					// now set the folder as valid one
					handle = vFolder.Handle;
				}
			}

			return handle;
		}

		private IHmiObjects FolderManager
		{
			get
			{
				return this.ManagerHost[TypeResolver.Folder];
			}
		}

		/// <summary>
		/// Strips the namespace prefix from the type name and asks the folder manager for matching
		/// system folders. The first result wins, unless it sits on another device than the edited
		/// instance; then the first folder on the instance's device is taken, compared by cached
		/// id. With no match the first result stays.
		/// </summary>
		private HmiObjectHandle GuessSystemFolder
		{
			get
			{
                HmiObjectHandle handle = HmiObjectHandle.Empty;

                folderManagerDataAccess = ManagerHost[TypeResolver.Folder] as IHmiObjectManagerDataAccess;

                // get the names
                String fullName = TypeNameForSystemFolder;
                if (fullName.StartsWith("Siemens.Welrator.Hmi.Utah") == true)
                {
                    fullName = fullName.Remove(0, "Siemens.Welrator.Hmi.Utah".Length);
                }

				IHmiObjects manager = FolderManager;

                // get the list of Hmi objects
                MemberSelector newSelector = new MemberSelector(
                    new IMemberSelectorFilter[]
                    {
                        new ExcludeFilter(true, true, true),
                        manager.GetMemberSelectorFilter("SourceHmiTypeFilter", fullName),
                        manager.GetMemberSelectorFilter("FolderTypeFilter", 1)
                    },
                    null);

				IList systemFolders = DAHelper.LoadObjects(folderManagerDataAccess, newSelector);
				if (systemFolders != null && systemFolders.Count > 0)
				{
					handle = ((IHmiObject)systemFolders[0]).Handle;

					// if we have more than one possible System folder restrict to the one
					// on the current device
					if (typeContext.Instance is IHmiObject && ((IHmiObject)systemFolders[0]).Device != null && ((ICachedObject)((IHmiObject)systemFolders[0]).Device).Id != ((ICachedObject)((IHmiObject)typeContext.Instance).Device).Id)
					{
						foreach (IHmiObject systemFolder in systemFolders)
						{
							if (((ICachedObject)systemFolder.Device).Id == ((ICachedObject)((IHmiObject)typeContext.Instance).Device).Id)
							{
								handle =  systemFolder.Handle;
								break;
							}
						}
					}
				}
                return handle;
            }
		}

		/// <summary>
		/// Asks the manager of defaultType for the default system folder on the current device;
		/// Empty when there is no device, manager or folder.
		/// </summary>
		private HmiObjectHandle GetDefaultSystemFolder()
		{
			HmiObjectHandle handle = HmiObjectHandle.Empty;

			IHmiObjects manager = this.ManagerHost[defaultType];

			IHmiObject theCurrentDevice = CurrentDevice;
			if (theCurrentDevice != null && manager != null)
			{
				HmiObjectHandle valueOnThisDevice = theCurrentDevice.Handle;
				IHmiObject defaultFolder = manager.GetDefaultSystemFolder(valueOnThisDevice);

				if (defaultFolder != null)
				{
					handle = defaultFolder.Handle;
				}
			}

			return handle;
		}

		/// <summary>
		/// Base object of the edited instance, handed to the grid when it lists a folder.
		/// </summary>
		private IHmiObject ObjectOnCurrentDevice
		{
			get
			{
				IHmiObject returnObject = null;

				if (typeContext.Instance != null && typeContext.Instance is IHmiObject)
				{
					returnObject = ((IHmiObject)typeContext.Instance).BaseHmiObject;
				}

				return returnObject;
			}
		}

		/// <summary>
		/// Browser pickers without a default type search for tag folders; others fall back to an
		/// empty name.
		/// </summary>
		private string TypeNameForSystemFolder
		{
			get
			{
				if (null != defaultType)
				{
					return defaultType.FullName;
				}
				else if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
				{
					return TypeResolver.Tag.FullName;
				}
				else
				{
					return string.Empty;
				}
			}
		}
		#endregion

		#region Display fcts

		private void SetFont()
		{
			Font = new Font(FontMetrics.ApplicationFont, FontStyle.Regular);
		}
		#endregion Display fcts

		#region Attributes, typing

		/// <summary>
		/// Reflection on the component's member named PropertyName comes first; without such a
		/// member, the descriptor's attributes are scanned. The result is cached, but stays null,
		/// and is retried, while no descriptor is available.
		/// </summary>
		private ApplicableTypes[] GetApplicableTypes()
		{
			if (null == attributes)
			{
				if (typeContext != null && typeContext.PropertyDescriptor != null && null != typeContext.PropertyDescriptor.ComponentType)
				{
					MemberInfo[] infos = typeContext.PropertyDescriptor.ComponentType.GetMember(PropertyName);

					if (infos != null && infos.Length > 0)
					{
						attributes = (ApplicableTypes[])Attribute.GetCustomAttributes(infos[0], typeof(ApplicableTypes));
					}
					else
					{
						ArrayList applicableTypes = new ArrayList();

						foreach(Attribute attribute in PropertyDescriptor.Attributes)
						{
							ApplicableTypes annotation = attribute as ApplicableTypes;
							if (annotation != null)
							{
								applicableTypes.Add(annotation);
							}
						}
						attributes = (ApplicableTypes[])applicableTypes.ToArray(typeof(ApplicableTypes));
					}
				}
			}
			return attributes;
		}

		/// <summary>
		/// An attribute whose first type already equals defaultType stops the loop and keeps the
		/// type. Otherwise the last IsDefaultType attribute's first type becomes the default and
		/// clears treePopulated. With [A default, B] and defaultType B, A is seen first, so
		/// customDefinedPropertyName may already have been taken from A.
		/// </summary>
		private void RefreshFromAttributes()
		{
			Type newDefaultType = null;
			bool defaultTypeIsDifferent = true;

			ApplicableTypes[] attributes = GetApplicableTypes();

			if (attributes != null)
			{
				foreach(ApplicableTypes applicableTypes in attributes)
				{
					if (applicableTypes != null && applicableTypes.Types != null && applicableTypes.Types.Length > 0 
						&& applicableTypes.Types[0] != null)
					{
						if (defaultType == applicableTypes.Types[0])
						{
							defaultTypeIsDifferent = false;
							break;
						}

						if (applicableTypes.IsDefaultType)
						{
							newDefaultType = applicableTypes.Types[0];
							if (applicableTypes.CustomDefinedPropertyName != null && applicableTypes.CustomDefinedPropertyName.Length > 0)
							{
								customDefinedPropertyName = applicableTypes.CustomDefinedPropertyName;
							}
						}
					}
				}

				if (defaultTypeIsDifferent && newDefaultType != null)
				{
					treePopulated = false;
					defaultType = newDefaultType;
				}
			}
		}
		#endregion

		#region Populate the editor

		/// <summary>
		/// Checks the argument, not the field, so a context taken from the instance is replaced
		/// when the caller passed none.
		/// </summary>
		private void CheckContext(IContext currentContext)
		{
			if (currentContext == null)
			{
				context = UtahApplication.ManagerContext;
			}
		}

		/// <summary>
		/// The first call only records the device; later calls clear treePopulated when the device
		/// handle differs.
		/// </summary>
		private void CheckDevice()
		{
			IHmiObject baseObject = HmiObjectHelper.BaseObjectFromObject(typeContext.Instance);
			if (baseObject != null)
			{
				IHmiObject device = baseObject.Device;
				if (oldDevice != null && device != null && oldDevice.Handle != device.Handle)
				{
					treePopulated = false;
				}
				oldDevice = device;
			}
		}

		/// <summary>
		/// The grid is built once, for the default picker with a context; later calls only point it
		/// at the new instance.
		/// </summary>
		private void CreateInstanceViewGrid()
		{
			if (typeOfPicker == ObjectPickerTypes.DefaultPicker && context != null && instanceViewGrid == null)
			{
				CreateInstanceViewGrid(UtahApplication.MainProjectContext);

				InitializeInstanceViewGrid();
			}
			else
			{
				if (instanceViewGrid != null && typeContext!= null)
				{
					instanceViewGrid.SelectedInstance = typeContext.Instance;
				}
			}
		}

		/// <summary>
		/// An existing grid is unhooked and disposed before a new one replaces it; the tree takes
		/// the grid's margin color.
		/// </summary>
		private void CreateInstanceViewGrid(IContext context)
		{
			if (context != null)
			{
                if (instanceViewGrid != null)
                {
                    UnHookInstanceGridEvents();
                    instanceViewGrid.Dispose();
                }

				instanceViewGrid = new InstanceViewObjectPicker(context, true, PropertyName, this.validationStyle, typeContext.Instance, isArrayTagEnabled, isStructureTagEnabled);
                if (instanceViewGrid != null)
                {
                    SetExtendedTreeBackColor(instanceViewGrid.Bodies[0].MarginColor);
                }
				HookInstanceGridEvents();
			}
		}

        private void SetExtendedTreeBackColor(Color c)
        {
            if (extendedTreeView != null)
            {
                extendedTreeView.BackColor = c;
            }
        }

		/// <summary>
		/// Tree errors are logged, except memory and stack exhaustion. Parentless browsing skips
		/// the tree and lists the nearest parent in the grid with the current value selected.
		/// </summary>
		private void Populate()
		{
			if (context != null && !browsingWithoutParentFolder)
			{
				try
				{
					PopulateTreeWithItems();
				}
				catch (OutOfMemoryException)
				{
					throw;
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (Exception e)
				{
					ErrorService.AddMessageToLogFile(this, e);
				}
			}
			else
			{
				PopulateInstanceView();
				SelectItemInInstanceView(typeContext);
			}
		}

		private void PopulateTreeWithItems()
		{
			if (extendedTreeView != null)
			{
				// True when a saved folder is valid on the current device; then the node chosen by
				// a rebuild is reselected and scrolled into view.
				bool currValueVisible = (HmiObjectHandle.Empty != GetSavedFolder(HmiObjectHandle.Empty));
				TreeNode actNode = null;
				string actFullPath = string.Empty;

				// A full rebuild happens when the tree is not populated or when all devices are
				// browsed; otherwise the existing nodes are refreshed from basisNodes and the last
				// folder is reselected.
				if (!treePopulated || (treePopulated && BrowseAllDevices))
				{
					// BasisAV5SP1 300548
					rootFolder = GetRootFolder();

					if (rootFolder != null)
					{
						extendedTreeView.PrepareUpdates();

						extendedTreeView.Populate(CurrentDevice, rootFolder, GetSelectedObject(defaultType), GetSelectedPathDirectories(), context, BrowseAllDevices, false);

						actNode = extendedTreeView.SelectedNode;
						actFullPath = this.SelectedFullPath;

						this.StoreNodesCreated();
						
                        extendedTreeView.EndUpdates();

                        UpdateSelectedNode();

                        if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
                        {
                            SelectBrowserNode();
                        }

                        PopulateInstanceViewFromSelectedFolder();
						
						treePopulated = true;
					}
				}
				else
				{
					extendedTreeView.PrepareUpdatesNoClearNodes(basisNodes);
					UpdateSelectedNode();
                    extendedTreeView.EndUpdates();
                                         
                    SelectRightFolder();
                }

				// When the tree was not rebuilt, actNode stays null here, and the current
				// selection is made visible instead.
				if (currValueVisible && actNode != null)
				{
					extendedTreeView.SelectedNode = actNode;
					extendedTreeView.SelectedNode.EnsureVisible();
				}
				else
				{
					initialSelectedNode = extendedTreeView.SelectedNode as PickerNode;
					if (initialSelectedNode != null)
					{
						initialSelectedNode.EnsureVisible();
					}
				}
			}
		}

		/// <summary>
		/// Selects the item which was last selected.
		/// </summary>
		private void SelectRightFolder()
		{
			if (typeOfPicker == ObjectPickerTypes.DefaultPicker)
			{
				// The cached selection for the default type is used; when none exists, or when it
				// is an object rather than a handle or name, the entry for the symbol type is used
				// instead.
				object selObject = GetSelectedObject(defaultType);

				if (selObject == null || selObject is IHmiObject)
				{
					selObject = GetSelectedObject(TypeResolver.Symbol);
				}

				this.FindNode(extendedTreeView.Nodes, selObject);

				object tag = null;
				if(lastSelectedFolderNode != null)
				{
					tag = lastSelectedFolderNode.Tag;
				}

				PopulateInstanceView(tag);
			
			}
			else if (typeOfPicker == ObjectPickerTypes.BrowserPicker)
			{
				SelectBrowserNode();
			}
		}

        /// <summary>
        /// LastSelectedBrowserNode is static on the tree class, so the browser reopens at the node
        /// any browser picker chose last.
        /// </summary>
        private void SelectBrowserNode()
        {
            if (extendedTreeView != null && ObjectPickerTreeView.LastSelectedBrowserNode != null && ObjectPickerTreeView.LastSelectedBrowserNode.Tag != null)
            {
                this.FindNode(extendedTreeView.Nodes, ObjectPickerTreeView.LastSelectedBrowserNode.Tag);

                if (lastSelectedFolderNode != null)
                {
                    extendedTreeView.SelectedNode = (TreeNode)lastSelectedFolderNode;
                }
            }
        }

		/// <summary>
		/// Saving the ids of the nodes, which are generated with new PrepareUpdates().
		/// </summary>
		private void StoreNodesCreated()
		{
			if (basisNodes == null)
			{
				basisNodes = new ArrayList();
			}

			basisNodes.Clear();

			// The tag contains an HmiObjectHandle
			foreach (PickerNode willBeStored in extendedTreeView.Nodes[0].Nodes)
			{
				if (willBeStored.Tag != null)
				{
					if (willBeStored.Tag is HmiObjectHandle)
					{
						basisNodes.Add(((HmiObjectHandle)willBeStored.Tag).Id.ToString());
					}
					else if (willBeStored.Tag is IHmiObject)
					{
						basisNodes.Add((((IHmiObject)willBeStored.Tag).Handle).Id.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Searching node for the given tag, and set the tag for Folder..... 
		/// in which the tag is given.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="handle"></param>
		private void FindNode(TreeNodeCollection nodes, object handle)
		{
			if (nodes != null)
			{
				foreach (PickerNode workNode in nodes)
				{
					if (workNode.Nodes.Count > 0)
					{
						FindNode(workNode.Nodes, handle);
					}
					if ((workNode.Tag is HmiObjectHandle && handle is HmiObjectHandle && ((HmiObjectHandle)workNode.Tag) == ((HmiObjectHandle)handle)) || 
						(workNode.Tag is IHmiObject && handle is IHmiObject && ((IHmiObject)workNode.Tag).FullName == ((IHmiObject)handle).FullName)||
						(workNode.Tag is IHmiObject && handle is HmiObjectHandle && ((IHmiObject)workNode.Tag).Handle == ((HmiObjectHandle)handle)))
					{
						SetLastSelectedNode(workNode);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Lists the selected node's tag, or the computed SelectedFolder when the tree has no
		/// tagged selection.
		/// </summary>
		private void PopulateInstanceViewFromSelectedFolder()
		{
			if (extendedTreeView != null && extendedTreeView.SelectedNode != null &&
				extendedTreeView.SelectedNode.Tag != null)
			{
				PopulateInstanceView(extendedTreeView.SelectedNode.Tag);
			}
			else
			{
				PopulateInstanceView(this.SelectedFolder as IHmiFolder);
			}

			SetFocusInInstanceView();
		}

		private void SetFocusInInstanceView()
		{
			if (instanceViewGrid != null)
			{
				instanceViewGrid.Bodies[0].BaseControl.Focus();
			}
		}

		/// <summary>
		/// Syncs lastSelectedFolderNode with the tree after Populate has chosen a node.
		/// </summary>
		private void UpdateSelectedNode()
		{
			if (!(lastSelectedFolderNode == extendedTreeView.SelectedNode))
			{
				SetLastSelectedNode(extendedTreeView.SelectedNode as PickerNode);
			}
		}

		/// <summary>
		/// The root is the folder identified by the project's start-folder GUID.
		/// </summary>
		private IHmiFolder GetRootFolder()
		{
			IHmiFolder rootFolder = null;
			IHmiProject currentProject = (IHmiProject)context.Project;
			if (currentProject != null)
			{
				folderManager = this.ManagerHost[TypeResolver.Folder];
				if (folderManager != null)
				{
					rootFolder = (IHmiFolder)folderManager.GetHmiObject(currentProject.GuidOfStartFolder);
				}
			}
			
			return rootFolder;
		}

		/// <summary>
		/// Walks the parent chain until it reaches an IHmiFolder; returns null if the chain ends
		/// first.
		/// </summary>
		private IHmiObject ParentFolder(IHmiObject oneSelectedObject)
		{
			HmiObjectHandle parentHandle = oneSelectedObject.Parent; // get HmiObjectHandle for parent
			IHmiObject parent = parentHandle.GetHmiObject(context); // get IHmiObject for parent

			while (parent != null && !(parent is IHmiFolder))
			{
				parentHandle = parent.Parent; 
				parent = parentHandle.GetHmiObject(context);
			}

			return parent;
		}

		/// <summary>
		/// E.g. "\A\B" gives ["A", "B"]; an empty path gives a single empty entry.
		/// </summary>
		private string[] GetSelectedPathDirectories()
		{
			string SelectedPath = SelectedFullPath;
			if (SelectedPath.StartsWith("\\"))
			{
				SelectedPath = SelectedPath.Remove(0, 1);
			}
			return SelectedPath.Split('\\');
		}

		/// <summary>
		/// Handle of the currently selected object, used as the device anchor when looking up
		/// parents.
		/// </summary>
		private HmiObjectHandle GetAnyHandleOnThisDevice()
		{
			HmiObjectHandle anyHandleOnThisDevice = HmiObjectHandle.Empty;
			if(SelectedObject is IHmiObject)
			{
				anyHandleOnThisDevice = ((IHmiObject)SelectedObject).Handle;
			}
			else if(SelectedObject is HmiObjectHandle)
			{
				anyHandleOnThisDevice = (HmiObjectHandle)SelectedObject;
			}

			return anyHandleOnThisDevice;
		}

		/// <summary>
		/// An explicit parent folder wins, then the default system folder for that device, then the
		/// manager's nearest parent of the object.
		/// </summary>
		private HmiObjectHandle GetNearestParentHandle(HmiObjectHandle anyHandleOnThisDevice, IHmiObjects manager)
		{
			HmiObjectHandle nearestParentHandle = HmiObjectHandle.Empty;

			if (parentFolder != null)
			{
				// we got the parent folder from outside
				nearestParentHandle = parentFolder.Handle;
			}
			else
			{
				// see if we have a SystemFolder (Autocreated from Topdown operations)
				IHmiObject defaultSystemFolder = manager.GetDefaultSystemFolder(anyHandleOnThisDevice);
				if (defaultSystemFolder != null)
				{
					nearestParentHandle = defaultSystemFolder.Handle;
				}
				else
				{
					nearestParentHandle = manager.GetNearestParent(anyHandleOnThisDevice.GetHmiObject(manager));
				}
			}

			return nearestParentHandle;
		}

		/// <summary>
		/// Without an explicit parent folder, the nearest parent is adjusted. A parameter instance
		/// under a ShowAlarmWindow function jumps to the dynamic folder. Screen items being chosen
		/// outside a screen switch to a template screen, and other objects climb to their base
		/// parent. The parent's filtered children are then loaded into the grid.
		/// </summary>
		private void PopulateInstanceView()
		{
			IHmiObjects manager = ManagerHost[defaultType];
			HmiObjectHandle anyHandleOnThisDevice = GetAnyHandleOnThisDevice();

			IHmiObject parentTag = null;
			if (parentFolder == null)
			{
				// we assume, that there is no system folder provided
				HmiObjectHandle nearestParentHandle = GetNearestParentHandle(anyHandleOnThisDevice, manager);

				IHmiObject currentObject;

				if (nearestParentHandle == HmiObjectHandle.Empty)
				{
					IHmiObject currentObjectAsHmi = anyHandleOnThisDevice.GetHmiObject(context);
					
					// if we have a ParameterInstance (Table row)
					if (currentObjectAsHmi?.HmiType == TypeResolver.ParameterInstance)
					{
						IHmiObject function = currentObjectAsHmi.Parent.GetHmiObject(context);
						
						if (function != null)
						{
							// Try to get the directory search right, when we open the 
							// TableBrowser starting from FunctionList or Function Array
							if (function?.HmiType == TypeResolver.FunctionListEntry)
							{
								IHmiObject functionList = function.Parent.GetHmiObject(context);

								if(functionList != null)
								{
									if (functionList?.HmiType == TypeResolver.FunctionList)
									{
										IHmiObject rootObject = functionList.Parent.GetHmiObject(context);

										if (rootObject != null)
										{
											if ( (rootObject?.HmiType == TypeResolver.Dynamic ) && 
												 ((function as IPropertyAccess)["FunctionName"].Equals("ShowAlarmWindow")) )
											{
												//it is an ShowAlarmWindow Function, and we show dynamic folders
												nearestParentHandle = rootObject.Parent;
											}
										}
									}
								}
							}
						}
					}
				}

				currentObject = nearestParentHandle.GetHmiObject(context);
			
				if (currentObject != null)
				{
					
					nearestParentHandle = currentObject.BaseHmiObject.Handle;

					Type currentType = currentObject.BaseHmiObject.HmiType;
					if (!TypeResolver.IsScreen(currentType) && !TypeResolver.IsPopupScreen(currentType))
					{
						// The default type is a screen item but the current object is not, so the
						// device's screens are searched for the first template or web template.
						if (!TypeResolver.IsScreenItem(currentObject.HmiType) && TypeResolver.IsScreenItem(DefaultType))
						{
							// The ObjectPicker was called from an UserWindow development,
							// so find a BaseScreen, normaly the context is only an Item or a folder
							// and in the TemplateEditor the Inherited HmiObjects are not allowed.

							MemberSelector newSelector = Selector.Create();
							newSelector.ExcludeInternal = false;
							newSelector.HmiType = TypeResolver.Screen;
							newSelector.Device = CurrentDevice;
							foreach (object folderMember in this.ManagerHost[TypeResolver.Screen].GetHmiObjectCollection(null, newSelector))
							{
								IHmiObject newFolderMember = folderMember as IHmiObject;
								if (newFolderMember != null)
								{
									if (newFolderMember.BaseHmiObject.SubType == TypeResolver.Template ||
										newFolderMember.BaseHmiObject.SubType == TypeResolver.WebTemplate)
									{
										// Found the Template
										nearestParentHandle = newFolderMember.Handle;
										break;
									}
								}
							}
						}
						else
						{
							// simply the base object
							HmiObjectHandle testCircuit = currentObject.BaseHmiObject.Parent;
							// Moves to the base object's parent, and one level further when that
							// parent is neither an IHmiBaseInfo nor a screen.
							nearestParentHandle = testCircuit;
							currentObject = testCircuit.GetHmiObject(context);
							if (!(currentObject.BaseHmiObject is IHmiBaseInfo) && currentObject.BaseHmiObject.HmiType != TypeResolver.Screen)
							{
								// on a container
								HmiObjectHandle containerParent = currentObject.BaseHmiObject.Parent;
								nearestParentHandle = containerParent;
								currentObject = nearestParentHandle.GetHmiObject(context);
							}
						}
					}	
				}

				parentTag = nearestParentHandle.GetHmiObject(context);
			}
			else
			{
				parentTag = parentFolder;
			}

			if (parentTag != null)
			{
				IHmiBaseInfo newBaseInfo = parentTag.BaseHmiObject as IHmiBaseInfo;
				if (newBaseInfo != null)
				{
					IHmiObjectCollection children = newBaseInfo.GetChildCollection(UserDefinedSelector, defaultType, typeContext);

					// to get the list of connections (necessary as long as the InstanceView has its own selector)
					if (anyHandleOnThisDevice != HmiObjectHandle.Empty)
					{
						IHmiObject nehmToRenameCurrentObject = anyHandleOnThisDevice.GetHmiObject(context);

						if (nehmToRenameCurrentObject != null && children != null)
						{
							children.MemberSelector.Device = nehmToRenameCurrentObject.Device;
						}
					}

					if (children != null)
					{
						instanceViewGrid.RefreshCached(context);
						instanceViewGrid.NewNodeSelected(children);
					}
				}
			}
		}

		/// <summary>
		/// A registered remap service may replace the tag in place before it is dispatched to a
		/// handle or a base-info overload.
		/// </summary>
		private void PopulateInstanceView(object tag)
		{		
			IFolderIsVisibleInObjectPickerService remapService = context.GetService(typeof (IFolderIsVisibleInObjectPickerService)) as IFolderIsVisibleInObjectPickerService;
			if (remapService != null)
			{
				remapService.GetBaseInfoProvider(this, ref tag);
			}

			if (tag is HmiObjectHandle)
			{
				PopulateInstanceView((HmiObjectHandle)tag);
			}
			else if (tag is IHmiBaseInfo)
			{
				PopulateInstanceView((IHmiBaseInfo)tag);
			}
		}

		/// <summary>
		/// Folders use the folder overload; other objects go back through the object overload,
		/// which lists them only when they are IHmiBaseInfo.
		/// </summary>
		private void PopulateInstanceView(HmiObjectHandle selFolderHandle)
		{
			object iHmiObject = selFolderHandle.GetHmiObject(context);
			if (iHmiObject != null)
			{
				if (iHmiObject is IHmiFolder)
				{
					PopulateInstanceView((IHmiFolder)iHmiObject);
				}
				else
				{
					PopulateInstanceView(iHmiObject);
				}
			}
		}

		private bool ValidationRequired
		{
			get
			{
				bool retValue = false;
				if (validationStyle != ValidationStyle.FunctionBlocks)
				{
					retValue = true;
				}

				return retValue;
			}
		}

		/// <summary>
		/// The same folder is reloaded only if validation, a new item or a filter change demands
		/// it. A folder whose source type differs from defaultType is listed with the
		/// empty-collection selector, and the original selector is restored afterwards. The current
		/// value is reselected in every case.
		/// </summary>
		private void PopulateInstanceView(IHmiFolder selFolder)
		{
			if (instanceViewGrid != null && selFolder != null)
			{
				if (!(previouslySelected == selFolder) || ValidationRequired || newItemAddedToCollection || filterChanged)
				{
					string emptyItem = null;
					if (allowEmptyItem)
					{
						emptyItem = this.GetEmptyItemString();
					}

                    IHmiObjectMemberSelector tempSelector = UserDefinedSelector;
                    if (selFolder.SourceHmiType != defaultType)
                    {
                        UserDefinedSelector = InstanceViewObjectPicker.EmptyCollectionSelector;
                    }
                    instanceViewGrid.RefreshCached(context);
                    instanceViewGrid.NewNodeSelected(selFolder, this.ObjectOnCurrentDevice, emptyItem, defaultType, this.UserDefinedSelector, customDefinedPropertyName);
                    

                    UserDefinedSelector = tempSelector;
                    previouslySelected = selFolder;
                    filterChanged = false;
                }
                
				SelectItemInInstanceView(typeContext);
			}
			newItemAddedToCollection= false;
		}

		/// <summary>
		/// Clears the old selection and lists the children. It then selects the cached integrated
		/// object and reselects the tree node. previouslySelected is reset so the next folder view
		/// always reloads.
		/// </summary>
		private void PopulateInstanceView(IHmiBaseInfo info)
		{
            IHmiObjectCollection children = info.GetChildCollection(UserDefinedSelector, defaultType, typeContext);
			// Defect:214241- Deselect the selected item.
			if (instanceViewGrid != null && children!=null)
			{
				instanceViewGrid.Bodies[0].ClearSelection();
			}

			if (instanceViewGrid != null && children != null)
			{
				instanceViewGrid.RefreshCached(context);
				instanceViewGrid.NewNodeSelected(children);

				// Defect:276585- Object Top duplicated in list box.
				IHmiObject objToSelect = FindCurrentS7Symbol(children);
				SelectItemInInstanceView(objToSelect);

				if (extendedTreeView != null)
				{
					extendedTreeView.SelectedNode = (TreeNode)lastSelectedFolderNode;
				}

				previouslySelected = null;
			}
		}

		/// <summary>
		/// Rebuilds the grid body after selecting so the new row state is drawn.
		/// </summary>
		private void SelectItemInInstanceView(IHmiObject selObject)
		{
			if (instanceViewGrid != null && instanceViewGrid.Bodies[0].Rows.Count > 0)
			{
				instanceViewGrid.SelectDefaultRow(selObject);
                ((IGridOperation)instanceViewGrid.Bodies[0]).Rebuild();
			}
		}

		/// <summary>
		/// Looks up the last integrated object cached for this device and type by its full
		/// hierarchy name in the given children.
		/// </summary>
		private IHmiObject FindCurrentS7Symbol(IHmiObjectCollection children)
		{
			IHmiObject currentS7Symbol = null;
			// retrieve currently by the singleton remembered integrated 
			// node (full qualified name)
			string selSymbolFullS7Name = GetCachedLastSelectedIntegrated();
			if (selSymbolFullS7Name != null && 0 < selSymbolFullS7Name.Length)
			{
				currentS7Symbol = FindIntegratedObjectInCollection(selSymbolFullS7Name, children);
			}
			return currentS7Symbol;
		}
        private string GetCachedLastSelectedIntegrated()
		{
			String currentSymbol = null;
			SetCachedIntegratedType();
	
			if (null != typeToCacheIntegratedNodes)
			{
				IHmiBaseInfo currentS7Symbol = this.GetObjectOnDeviceAndLastSelectedObjectTable(typeToCacheIntegratedNodes) as IHmiBaseInfo;
				if (currentS7Symbol != null)
				{
					currentSymbol = currentS7Symbol.FullHierarchyName;
				}
			}

			return currentSymbol;
		}
		/// <summary>
		/// Returns the first child whose full hierarchy name equals the given name; null when none
		/// matches.
		/// </summary>
		private IHmiObject FindIntegratedObjectInCollection(string selSymbolFullS7Name, IHmiObjectCollection children)
		{
			IHmiObject returnObject = null;

			foreach (object member in children)
			{
				String symbolName = string.Empty;
				IHmiBaseInfo info = member as IHmiBaseInfo;
				if (info != null)
				{
					symbolName = info.FullHierarchyName;
				}

				if (symbolName != null && symbolName == selSymbolFullS7Name)
				{
					returnObject = member as IHmiObject;
					break;
				}
			}
			return returnObject;
		}


		/// <summary>
		/// The current value is not highlighted when it lives on another device, or outside the
		/// selected folder node while its own parent is a folder.
		/// </summary>
		private void SelectItemInInstanceView(System.ComponentModel.ITypeDescriptorContext typeContext)
		{
			if (instanceViewGrid != null && instanceViewGrid.Bodies[0].Rows.Count > 0)
			{
			   IHmiObject symbol = GetPropertyValue;
				if (lastSelectedFolderNode != null)
				{
					IHmiObject nodeTag = HmiObjectFromHandle(lastSelectedFolderNode.Tag);
					if (symbol != null && nodeTag != null && ((symbol.Device != nodeTag.Device) ||
						(nodeTag.HmiType == TypeResolver.Folder && (symbol.Parent != nodeTag.Handle))))
					{
						IHmiObject symbolParent = HmiObjectFromHandle(symbol.Parent);
						if (symbolParent != null && symbolParent.HmiType == TypeResolver.Folder)
						{
							symbol = null;
						}
					}
				}
				instanceViewGrid.SelectDefaultRow(symbol);
			}
		}

		private IHmiObject HmiObjectFromHandle(Object tag)
		{
			IHmiObject result = null;
			if (tag is HmiObjectHandle)
			{
				result = ((HmiObjectHandle) tag).GetHmiObject(context);
			}
			return result;
		}

		/// <summary>
		/// Unlike HmiObjectFromSelectedValue, deleted or destroyed objects are returned as they
		/// are.
		/// </summary>
		private IHmiObject GetPropertyValue
		{
			get
			{
				IHmiObject symbol = null;
				if (Value is HmiObjectHandle)
				{
					symbol = ((HmiObjectHandle)Value).GetHmiObject(context);
				}
				else if (Value is IHmiObject)
				{
					symbol = Value as IHmiObject;
				}

				return symbol;
			}
		}

		/// <summary>
		/// Resolved only once; Reset after the first MoveNext lets CacheSelectedFolderPerType read
		/// the same first element later.
		/// </summary>
		private void SetCachedIntegratedType()
		{
			// retrieve the Type only once
			if (null == typeToCacheIntegratedNodes)
			{
				IApplicableTypesService tpmaService = context.GetService(typeof(IApplicableTypesService)) as IApplicableTypesService;
				if (null != defaultType && tpmaService != null)
				{
					if (integratedTypes == null)
					{
						integratedTypes = tpmaService.GetApplicableTypes(defaultType);
					}
	
					if (integratedTypes != null)
					{
						if(integratedTypes.MoveNext())
						{
							typeToCacheIntegratedNodes = integratedTypes.Current as Type;
							integratedTypes.Reset();
						}
					}
				}
			}
		}

		#endregion

		#region Populate Controls
		/// <summary>
		/// The splitter is created once but repositioned from the stored location on every call.
		/// The tree docks left beside the grid in the default picker and fills the control
		/// otherwise. Settings are restored before the handlers are rehooked.
		/// </summary>
		private void AddTreeView()
		{
			if (splitterControl == null)
			{
				splitterControl = new Splitter();
				splitterControl.Name = "splitter1";
				splitterControl.Size = new Size(3, 273);
				splitterControl.TabStop = false;
				Controls.Add(splitterControl);
			}

            if (splitterControl != null)
            {
                splitterControl.Location = SplitterLocation;
            }

			if (extendedTreeView == null)
			{
				extendedTreeView = new ObjectPickerTreeView(context, this, typeOfPicker);
				extendedTreeView.TabIndex = 3;
				extendedTreeView.TabStop = true;
			}

			if (extendedTreeView != null && !Controls.Contains(extendedTreeView))
			{
				if (typeOfPicker == ObjectPickerTypes.DefaultPicker)
				{
					extendedTreeView.Dock = DockStyle.Left;
				}
				else
				{
					extendedTreeView.Dock = DockStyle.Fill;
				}
				Controls.Add(extendedTreeView);
				EnsureIndexOrder();
			}
			RestoreCustomSettings();
			UnHookTreeEvents();
			HookTreeEvents();
		}

		/// <summary>
		/// The parent is resized first, then the grid is docked to fill and the z-order corrected.
		/// </summary>
		private void InitializeInstanceViewGrid()
		{
			SetParentSize(SizeToUse);
			if (instanceViewGrid != null)
			{
				instanceViewGrid.Size = SizeToUse;
				instanceViewGrid.TabIndex = 1;
				instanceViewGrid.Bodies[0].BaseControl.TabIndex = 4;
				instanceViewGrid.Dock = DockStyle.Fill;
				Controls.Add(instanceViewGrid);
				EnsureIndexOrder();
			}
		}

		/// <summary>
		/// Sets the position of the controls for the floating window
		/// </summary>
		private void EnsureIndexOrder()
		{
			int instanceViewGridIndex = 0;
			if (okCancelBar != null)
			{
				Controls.SetChildIndex(okCancelBar, Controls.Count - 1);
			}
			if (instanceViewGrid != null)
			{
				Controls.SetChildIndex(instanceViewGrid, instanceViewGridIndex);
				instanceViewGrid.BringToFront();
			}
			if (splitterControl != null && extendedTreeView != null)
			{
				int splitterIndex = Controls.IndexOf(splitterControl);
				int actIndex = Controls.IndexOf(extendedTreeView);
				if (actIndex - splitterIndex != 1)
				{
					Controls.SetChildIndex(splitterControl, actIndex - 1);
				}
			}
		}

		/// <summary>
		/// Only the width changes; the height is kept and copied to the parent.
		/// </summary>
		private void SetParentSize(Size sizeToUse)
		{
			Size = new Size(sizeToUse.Width, Height);
			if (Parent != null)
			{
				Parent.Size = Size;
			}
		}

		/// <summary>
		/// E.g. 288x197 gives 283x195; a CustomPicker gets a fixed width of 109 and the full
		/// height, 109x197.
		/// </summary>
		private Size SizeToUse
		{
			get
			{
				int width = Width-5;
				int height = Height-2;

				if (typeOfPicker == ObjectPickerTypes.CustomPicker)
				{
					height = height + 2;
					width = 109;
				}

				return new Size(width, height);
			}
		}

		private const int basicTypeWith = 109;

		/// <summary>
		/// Lookup order: the instance's resources, then its base object's resources, then the
		/// manager of DefaultType; only when all return null is the resource fallback used.
		/// </summary>
		private string GetEmptyItemString()
		{
			string emptyItemString = null;

			if (typeContext != null)
			{
				PropertyDescriptor descriptor = typeContext.PropertyDescriptor;
				object baseObject = typeContext.Instance;
				if (descriptor != null && baseObject != null)
				{
					string propName = descriptor.Name;
					IHmiObjectResources hmiResourceManager = baseObject as IHmiObjectResources;
					if (hmiResourceManager != null)
					{
						emptyItemString = hmiResourceManager.GetUndefinedString(propName);
						if (emptyItemString != null)
							return emptyItemString;
					}
					hmiResourceManager = HmiObjectHelper.BaseObjectFromObject(baseObject) as IHmiObjectResources;
					if (hmiResourceManager != null)
					{
						emptyItemString = hmiResourceManager.GetUndefinedString(propName);
						if (emptyItemString != null)
							return emptyItemString;
					}

					IHmiObjectManagerResources objMngHmi = ManagerHost[this.DefaultType] as IHmiObjectManagerResources;
					if (objMngHmi != null)
					{
						emptyItemString = objMngHmi.GetUndefinedString();
						if (emptyItemString != null)
							return emptyItemString;
					}
				}
			}
			if (emptyItemString == null)
			{
				emptyItemString = this.emptyItemString;
			}

			return emptyItemString;
		}		
		#endregion

        
		#region Workflow

		/// <summary>
		/// A handle node whose folder's source type matches defaultType gets the new item. A handle
		/// node for another type creates nothing. Without a handle node, SelectedFolder is used.
		/// The floating button is repositioned afterwards.
		/// </summary>
		private void NewObjectButton_Click(object sender, EventArgs args)
		{
			if (lastSelectedFolderNode != null && lastSelectedFolderNode.Tag is HmiObjectHandle)
			{
				IHmiFolder aFolder = ((HmiObjectHandle)lastSelectedFolderNode.Tag).GetHmiObject(context) as IHmiFolder;
				if (aFolder != null && aFolder.SourceHmiType == defaultType)
				{
					if(HmiObjectHandle.Empty != aFolder.Handle)
					{
						CreateNewItem(defaultType, ((IHmiObject)aFolder).Handle);
					}
					else
					{
						string selectFolderMessage = "Please choose the right folder where to create new item!";
						DisplayError(selectFolderMessage);
					}
				}
			}
			else if (SelectedFolder != null)
			{
				CreateNewItem(defaultType, SelectedFolder.Handle);
			}

			if (instanceViewGrid != null)
			{
				instanceViewGrid.UpdateFloatingButtonPosition();
			}
		}

        /// <summary>
        /// In a drop-down the transaction comes from the adapter's transaction host, otherwise from
        /// the edited component's site. Confirming the new object's properties commits, selects it
        /// and closes. A failed creation or a cancelled editor rolls the transaction back.
        /// </summary>
        private void CreateNewItem(Type typeToCreate, HmiObjectHandle parentHandle)
        {
            Hashtable inits = HmiObjectCreator.RetrieveIniData(defaultType, typeContext);
            IInitData data = null;
            if (typeContext.Instance is IInitData)
            {
                data = typeContext.Instance as IInitData;
            }

            UtahTransaction transaction = null;
			DesignerTransaction transactionInProc = null;

			// get service which is available from the owning dialog
			UITypeAdapter.IUITypeAdapter typeAdapter = null;
			if (Parent is UITypeControl.DropDownHolder)
			{
				typeAdapter = (Parent as UITypeControl.DropDownHolder).UiTypeAdapter;
				if (typeAdapter != null)
				{
	                MultiLanguageString name = new MultiLanguageString(CommonTransactionNames.CreateObject, CommonTransactionNames.ResourceType);
	                transaction = UtahTransaction.CreateTransaction(name, typeAdapter.GetService(typeof(ITransactionHost)) as ITransactionHost);
				}
			}
			else
			{
				// transaction in dialog
				IComponent component = this.ObjectInstance as IComponent;
				if (component!= null && null != component.Site )
				{
					ITransactionHost svc = component.Site.GetService(typeof(ITransactionHost)) as ITransactionHost;
					if(null != svc)
					{
						MultiLanguageString name = new MultiLanguageString(CommonTransactionNames.CreateObject, CommonTransactionNames.ResourceType);
						transactionInProc = svc.CreateTransaction(name);
					}
				}

			}
			IHmiObject hmiObject = HmiObjectCreator.Create(typeToCreate, parentHandle, inits, PropertyName, data, context, UserDefinedSelector);
			if (hmiObject != null)
			{
				newItemAddedToCollection = true;
				if (OpenPropertyEditor(hmiObject) == DialogResult.OK)
				{
					if (transaction != null)
					{
                        UtahTransaction.FinishUtahTransaction(transaction, true, UtahTransaction.CreateTransactionName(CommonTransactionNames.CreateObject, CommonTransactionNames.ResourceType, null, hmiObject, 1));
                    }
					else if (transactionInProc != null)
					{
						transactionInProc.Commit();
					}
					
					SelectNew(hmiObject);
					CloseEditor();
					return;
				}
			}

			if (transaction != null)
			{
                UtahTransaction.FinishUtahTransaction(transaction, false);
            }
			else if (transactionInProc != null)
			{
				transactionInProc.Cancel();
			}
		}

		private void SelectNew(IHmiObject newHmiObject)
		{
			if (newHmiObject != null)
			{
				selectedObject = newHmiObject.Handle;
			}
		}

		/// <summary>
		/// Without a grid there is no editor to confirm, so creation counts as accepted.
		/// </summary>
		private DialogResult OpenPropertyEditor(IHmiObject newHmiObject)
		{
			DialogResult DialogResult = DialogResult.OK;
			if (instanceViewGrid != null)
			{
				DialogResult = instanceViewGrid.PropertiesOfItems(newHmiObject);
			}
			return DialogResult;
		}

		private void AdvancedButton_Click(object sender, EventArgs e)
		{
			SetNewSize();

			EnsureIndexOrder();
		}

		/// <summary>
		/// True while the tree is hidden, meaning the next Advanced click expands.
		/// </summary>
		private bool toggle = true;
		/// <summary>
		/// Expanding widens the control by the tree's width, e.g. 288 + 120 = 408, and moves the
		/// parent left or up so it stays in the screen's working area. Collapsing narrows it again,
		/// and the splitter follows the tree's visibility.
		/// </summary>
		private void SetNewSize()
		{
			if (extendedTreeView != null)
			{
				if (toggle)
				{
					Width += extendedTreeView.Width;
					
					Rectangle rectPossible = System.Windows.Forms.Screen.FromControl(this).WorkingArea;

					int possibleLocationX = Parent.Location.X;
					int possibleLocationY = Parent.Location.Y;

					if (Parent != null)
					{
						if (Parent.Location.X+Width > rectPossible.X+rectPossible.Width)
						{
							possibleLocationX = rectPossible.X+rectPossible.Width-Width-splitterControl.Width;
						}

						if (Parent.Location.Y+Height > rectPossible.Y+rectPossible.Height)
						{
							possibleLocationY = rectPossible.Y+rectPossible.Height-Height;
						}
					}

					// try to extend the UI in order to prevent to larger UI, which is not visible (if possible)
					Parent.Location = new Point(possibleLocationX, possibleLocationY);

					SetExtended(true);
					extendedTreeView.Visible = true;
				}
				else
				{
					Width -= extendedTreeView.Width;
					extendedTreeView.Visible = false;
					SetExtended(false);
				}

				toggle = !toggle;

				splitterControl.Visible = extendedTreeView.Visible;
			}
		}

		/// <summary>
		/// The arrow text shows the direction of the next Advanced click.
		/// </summary>
		private void SetExtended(bool state)
		{
			if(okCancelBar != null && okCancelBar.AdvancedButton != null)
			{
				if (state)
				{
					okCancelBar.AdvancedButton.Text = ">>>";
				}
				else
				{
					okCancelBar.AdvancedButton.Text = "<<<";
				}
			}
		}

		#endregion Workflow

		/// <summary>
		/// Sources in order: the instance's own device; a screen item's screen device; the device
		/// of an animation view's selected object; the base object from the helper.
		/// </summary>
		private IHmiObject CurrentDevice
		{
			get
			{
				IHmiObject currentDevice = null;

				IHmiObject currentObject = typeContext.Instance as IHmiObject;
				if (currentObject != null)
				{
					currentDevice = currentObject.Device as IHmiDevice;
				}
				else
				{
					IHmiObject symbol = typeContext.Instance as IHmiObject;
                    if (symbol != null && symbol.HmiType == TypeResolver.ScreenItem)
                    {
						// get the device for this screen.
						IHmiObject screen = symbol.BaseHmiObject.Parent.GetHmiBaseObject(Context);
						if (screen != null)
						{
							currentDevice = screen.Device as IHmiDevice;
						}
					}

					if (currentDevice == null)
					{
						IAnimationView animView = typeContext.Instance as IAnimationView;
						if (animView != null)
						{
							HmiObjectHandle selObject = animView.SelectedObject;
							if (selObject != HmiObjectHandle.Empty)
							{
								IHmiObject baseObject = selObject.GetHmiObject(context);
								if (baseObject != null)
								{
									currentDevice = baseObject.Device as IHmiDevice;
								}
							}
						}
					}

					if (currentDevice == null)
					{
						IHmiObject hmiObject = HmiObjectHelper.BaseObjectFromObject(typeContext.Instance);
						if (hmiObject != null)
						{
							currentDevice = hmiObject.Device;
						}
					}
				}

				return currentDevice;
			}
		}

        #region Cache Device Type Table
		/// <summary>
		/// Cached folder for the type on the current device, subject to GetFromTable's value rule.
		/// </summary>
		private object GetObjectOnDeviceAndTable(Type keyType)
		{
			Hashtable table = MapDeviceTypeTable(null);
			if (table != null)
			{
				return GetFromTable(table, keyType);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Static and shared by every picker: device handle to a table mapping a browsing type to
		/// the last folder handle or object.
		/// </summary>
		private static SelfClearingHashtable deviceToTypeTable = new SelfClearingHashtable();

		/// <summary>
		/// A parameter-instance value is first converted to keyType and written back to Value. A
		/// cached folder returns as a handle, or as a hierarchy or full name. Without a cache
		/// entry, the browser's last node or the selected folder's handle is used.
		/// </summary>
		private object GetSelectedObject(Type keyType)
		{
            object returnObject = null;
            IHmiObject hmiObjectFromSelectedValue = Value as IHmiObject;
            if (hmiObjectFromSelectedValue != null && hmiObjectFromSelectedValue.HmiType == TypeResolver.ParameterInstance)
            {
                UITypeAdapter.UITypeAdapter theUiTypeAdapter = typeContext as UITypeAdapter.UITypeAdapter;
                TypeConverter theAssociatedConvertor = null;
                if (theUiTypeAdapter != null)
                {
                    theAssociatedConvertor = theUiTypeAdapter.TypeConverter;
                }
                else if (typeContext.PropertyDescriptor != null)
                {
                    theAssociatedConvertor = typeContext.PropertyDescriptor.Converter;
                }

                if (theAssociatedConvertor != null)
                {
                    Value = theAssociatedConvertor.ConvertTo(typeContext, CultureInfo.CurrentCulture, hmiObjectFromSelectedValue , keyType);
                }
            }

            object cacheValue = GetObjectOnDeviceAndTable(keyType);
            if (cacheValue != null)
            {
                if (cacheValue is HmiObjectHandle)
                {
                    returnObject = (HmiObjectHandle)cacheValue;
                }
                else if (cacheValue is IHmiBaseInfo)
                {
                    returnObject = ((IHmiBaseInfo)cacheValue).FullHierarchyName;
                }
                else if (cacheValue is IHmiObject)
                {
                    returnObject = ((IHmiObject)cacheValue).FullName;
                }
            }
            else
            {
                IHmiObject symbol = this.HmiObjectFromSelectedValue as IHmiObject;

				if (typeOfPicker == ObjectPickerTypes.BrowserPicker && ObjectPickerTreeView.LastSelectedBrowserNode != null && ObjectPickerTreeView.LastSelectedBrowserNode.SourceHmiType == keyType)
				{
					returnObject = ObjectPickerTreeView.LastSelectedBrowserNode;
				}
                else if (SelectedFolder is IHmiFolder)
                {
                    returnObject = SelectedFolder.Handle;
                }
            }        
			return returnObject;
		}

		/// <summary>
		/// An Empty handle counts as no value; any other non-null value counts.
		/// </summary>
		private bool PropertyHasValue
		{
			get
			{
				bool hasValue = false;

				if (Value != null)
				{
					if (Value is HmiObjectHandle)
					{
						if ((HmiObjectHandle)Value != HmiObjectHandle.Empty)
						{
							hasValue = true;
						}
					}
					else
					{
						hasValue = true;
					}
				}

				return hasValue;
			}
		}

		/// <summary>
		/// The device comes from the handle's object, or from the current device. A non-handle tag
		/// is also stored under the first integrated type. During Start nothing is cached.
		/// </summary>
		private void CacheSelectedFolderPerType(object tag, Type browsingType)
		{
			if (!isStart && tag != null)
			{
				IHmiObject obj = null;
				if (tag is HmiObjectHandle && context != null)
				{
					IHmiObject temp = ((HmiObjectHandle)tag).GetHmiObject(context);
					if (temp != null)
					{
						obj = temp.Device;
					}
				}

				Hashtable table = MapDeviceTypeTable(obj);
				if (table != null)
				{
					if (tag is HmiObjectHandle)
					{
						AddToTable(table, browsingType, (HmiObjectHandle)tag);
					}
					else
					{
						AddToTable(table, browsingType, tag);

						if(integratedTypes != null)
						{
							integratedTypes.MoveNext();
							if(integratedTypes.Current != null)
							{
								AddToTable(table, integratedTypes.Current as Type, tag);
							}
							integratedTypes.Reset();
						}
					}
				}
			}
		}

		/// <summary>
		/// Insert-or-overwrite, so the most recent selection wins.
		/// </summary>
		private void AddToTable(Hashtable table, object asKey, object asValue)
		{
			if (!table.Contains(asKey))
			{
				table.Add(asKey, asValue);
			}
			else
			{
				table[asKey] = asValue;
			}
		}
		/// <summary>
		/// The cache is consulted only while the property has no value, so an existing value
		/// decides the folder instead; e.g. an Empty handle returns the cached entry.
		/// </summary>
		private object GetFromTable(Hashtable table, object asKey)
		{
			if (PropertyHasValue == false || (ignorePropertyHasValue && table.Contains(asKey)))
			{
				return table[asKey];
			}
			return null;
		}

		/// <summary>
		/// Per-device table created on first use; null when no device can be found.
		/// </summary>
		private Hashtable MapDeviceTypeTable(IHmiObject deviceToUse)
		{
			IHmiObject currentDevice = deviceToUse;
			if (currentDevice == null)
			{
				currentDevice = CurrentDevice;
			}

			if (currentDevice != null)
			{
				if (!deviceToTypeTable.Contains(currentDevice.Handle))
				{
					deviceToTypeTable.Add(currentDevice.Handle, new SelfClearingHashtable());
				}
				return (Hashtable) deviceToTypeTable[currentDevice.Handle];
			}

			return null;
		}

		/// <summary>
		/// The focused grid object is recorded for the default type in the table of the edited
		/// object's device.
		/// </summary>
		private void CacheSelectedObjectPerType()
		{
			Hashtable table = MapDeviceToTypeTableForLastSelectedObject(GetDeviceFromCurrentValue());
			if (table != null)
			{
				AddToTable(table, TypeToUse(), instanceViewGrid.FocusedHmiObject);
			}
		}

		private IHmiObject GetDeviceFromCurrentValue()
		{
			IHmiObject deviceToUse = null;
            IHmiObject instanceAsHo = HmiObjectHelper.BaseObjectFromObject(typeContext.Instance);
            if (instanceAsHo != null)
            {
                deviceToUse = instanceAsHo.Device;
            }
			return deviceToUse;
		}

		/// <summary>
		/// Static and shared: device handle to a table mapping a type to the last object chosen in
		/// the grid.
		/// </summary>
		private static SelfClearingHashtable deviceToTypeForLastSelectedObjectTable = new SelfClearingHashtable();

		private Hashtable MapDeviceToTypeTableForLastSelectedObject(IHmiObject deviceToUse)
		{
			IHmiObject currentDevice = deviceToUse;
			if (currentDevice == null)
			{
				currentDevice = CurrentDevice;
			}

			if (currentDevice != null)
			{
				if (!deviceToTypeForLastSelectedObjectTable.Contains(currentDevice.Handle))
				{
					deviceToTypeForLastSelectedObjectTable.Add(currentDevice.Handle, new SelfClearingHashtable());
				}
				return (Hashtable) deviceToTypeForLastSelectedObjectTable[currentDevice.Handle];
			}

			return null;
		}

		/// <summary>
		/// Read by GetCachedLastSelectedIntegrated to find the last integrated object for the
		/// current device.
		/// </summary>
		private object GetObjectOnDeviceAndLastSelectedObjectTable(Type keyType)
		{
			Hashtable table = MapDeviceToTypeTableForLastSelectedObject(null);
			if (table != null)
			{
				return GetFromTable(table, keyType);
			}
			else
			{
				return null;
			}
		}
        #endregion

        #endregion

    }
}
