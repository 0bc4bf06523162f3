using System;
using System.Collections;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
	/// <summary>
	/// Abstract base class for all grids to be connected to views, that is primary as well as
	/// secondary grids.
	/// </summary>
	public abstract class GridBase : IGridBase, IDisposable
	{
		#region Construction
		/// <summary>
		/// Constructor that takes the related hmi type and the default resourcemanager of the derivate into account
		/// </summary>
		/// <param name="hmiType"> the class that is used for data access</param>
		public GridBase (Type hmiType)
		{
			this.hmiType = hmiType;
			// Resources are looked up by the runtime type, so each derived grid reads its own
			// resource set rather than that of this base class.
			this.viewResourceManager = new System.Resources.ResourceManager(this.GetType());
		}
		
		/// <summary>
		/// Constructor that takes the related hmi type as well as a specific resource manager into account
		/// </summary>
		/// <param name="hmiType"> the class that is used for data access</param>
		/// <param name="resourceManager">the ressourcemanager to be used for object resources</param>
		public GridBase (Type hmiType, ResourceManager resourceManager)
		{
			this.hmiType = hmiType;
			this.viewResourceManager = resourceManager;
		}
		#endregion

		#region Abstract Methods

		/// <summary>
		/// Returns the ViewData of the GridAdapter
		/// </summary>
		protected abstract IViewData GridViewData{get;}

		/// <summary>
		/// Returns the id of the GridAdapter. That id is used for the
		/// - configuration of the GridAdapter
		/// - identification of the layout of the columns
		///  The default values of this entries is configurated through the GridAdapter with id 'DefaultUtahGridAdapter.
		///  Derivates should return an id that is unique for the GridAdapter configuration.
		///		Note:
		///		those entries can be changed by the utah application using the standard dialogs.
		/// </summary>
		protected abstract string UtahGridAdapterId{get;}

		/// <summary>
		/// Determines if creation of objects supported as default behaviour
		/// </summary>
		protected abstract bool CanCreateObject{get;}
		
		public abstract void SetGridColumnsWidth();

		#endregion
		#region Public Methodes

		/// <summary>
		/// Connects the ViewData of the GridAdapter and returns a HmiGridadapter instance
		/// </summary>
		/// <param name="grid"> the grid where the viewdata shall be connected to</param>
		/// <param name="context">Context <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.IContext"/></param>
		public UtahGridAdapter DoConnectViewData (IGrid grid, IContext context)
		{
			this.grid = grid;
			this.context = context;

			// The manager host is required; without it the grid has no data access, so connecting
			// stops here instead of failing later.
			IManagerHost managerHost  = context.GetService( typeof(IManagerHost)) as IManagerHost;
			if (managerHost == null)
			{
				throw new System.ApplicationException("Unexpected Error");
			}
			// The manager is chosen by the hmi type given at construction, so the type must be one
			// the host knows.
			manager = managerHost[hmiType];
			gridviewdata = this.GridViewData;
			if (gridviewdata == null)
			{
				// When a derivate supplies no view data the grid stays unbound and no adapter is
				// created; callers must accept a null adapter.
				return null;
			}
			// The view data is bound to the first body, so the grid must already have at least one
			// body.
			this.Grid.Bodies[0].GridData = gridviewdata; 
			HmiObjectViewData hmiViewData = gridviewdata as HmiObjectViewData;
			// The input row and the create handler are only wired up when the view data can raise
			// create events and the derivate allows creation.
			if ((hmiViewData != null) && (CanCreateObject))
			{
				this.Grid.Bodies[0].DefaultInputRow = true;
				ObjectViewDataCreateHandler = new HmiObjectViewDataCreateEventHandler(HandleCreate);
				hmiViewData.CreateEvent += ObjectViewDataCreateHandler;
			}
			// The adapter is created after the view data is bound, because the default creation
			// reads column descriptions from that view data.
			gridAdapter = this.CreateUtahGridAdapter();
			if (gridAdapter != null)
			{
				if (CanCreateObject)
				{
					// The body and row header menus stay at their initial mode unless creation is
					// allowed; the column header menu is always enabled.
					gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
					gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
				}
				gridAdapter.ColumnHiding = true;
				gridAdapter.Persistency = true;
				gridAdapter.Sortable = true;
				gridAdapter.ColumnHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
				// Setup is the last step, so every flag above is already in force when the adapter
				// attaches to the grid.
				gridAdapter.Setup(this.grid, manager, viewResourceManager, this.BaseHandle, this.TransactionHost);
			}
			// This hook runs even when no adapter was created.
			this.PostCreateGridAdapter();
			return gridAdapter;
		}
 
		/// <summary>
		/// Completes the first stage of initialisation (e.g. after DoConnectViewData)
		/// and then calls <see cref="DoPostDoOperation"/>, which derivates
		/// override when they need to know that this stage is completed.
		/// </summary>
		public void PostDoOperation()
		{
			if (gridAdapter != null)
			{
				// The transaction host is taken from the adapter only here, so TransactionHost
				// stays at its previous value until PostDoOperation has run after connecting.
				transactionHost = gridAdapter.TransactionHost;
				if ((!CanCreateObject) && (gridAdapter.ReproductionSupport != null))
				{
					// Creation through reproduction is turned off whenever the derivate forbids
					// creation, so that route cannot bypass the missing input row.
					gridAdapter.ReproductionSupport.DisableObjectCreation = true;
				}
			}
			DoPostDoOperation();
		}

		/// <summary>
		/// The method is used for creating the GridAdapter and can be overriden
		///  by derivates
		/// </summary>
		protected virtual UtahGridAdapter CreateUtahGridAdapter()
		{
			// This cast assumes the view data implements IGridBaseViewData; derivates whose view
			// data does not must override this method.
			IGridBaseViewData pridata=this.gridviewdata as IGridBaseViewData;
			// Column widths are computed from the current width of the grid control, so the
			// control should already be sized.
			return new UtahGridAdapter(this.context,pridata.GetColumnDescriptions(this.Grid.BaseControl.Width),this.UtahGridAdapterId);
		}

		/// <summary>
		/// Hmi type of the data object that is shown in the grid
		/// </summary>
		public Type HmiType
		{
			get{return hmiType;}
		}
		#endregion
		#region IGridBase Members

		/// <summary>
		/// This method is used for hooking events in the base grid class
		/// </summary>
		public void HookEvents()
		{
			this.DoHookEvents();
		}

		/// <summary>
		/// This method is used for unhooking events in the base grid class
		/// </summary>
		public void UnHookEvents()
		{
			// The handler can be non-null without having been subscribed, so it is only removed
			// when the view data is an HmiObjectViewData.
			if (ObjectViewDataCreateHandler!= null)
			{
				HmiObjectViewData hmiViewData = this.gridviewdata as HmiObjectViewData;
				if (hmiViewData != null)
				{
					hmiViewData.CreateEvent -= ObjectViewDataCreateHandler;
				}
			}
			this.DoUnHookEvents();
		}

		/// <summary>
		/// Indicates in the primary grid which grid object has been selected and forces
		/// the secondary grid to show dependent objects;
		/// returns the row of the selected cell
		/// </summary>
		/// <param name="selectedCells">
		/// Array of cells as returned by <see cref="IGrid.SelectedCells"/></param>
		public Row[] HandleGridSelection (Cell[] selectedCells)
		{
			return DoHandleGridSelection(selectedCells);
		}

		/// <summary>
		/// Returns the GridAdapter of this derivat of the base grid adapter
		/// </summary>
		public UtahGridAdapter GridAdapter
		{
			get { return gridAdapter; }
		}

		/// <summary>
		/// Returns the grid that is connected
		/// </summary>
		public IGrid Grid
		{
			get { return grid; }
		}


		/// <summary>
		/// Returns body of the grid that is used in Data Grid class
		/// </summary>
		public IGrid BodyGrid
		{
			get
			{
				if (bodygrid == null)
				{
					// The body is resolved on first access and then cached until Dispose.
					bodygrid = grid.Bodies[0];
				}
				return bodygrid;
			}
		}

		/// <summary>
		/// This method handles the changing of the device type. To override for every subclass which
		/// needs the handling.
		/// </summary>
		/// <param name="source">The DeviceTypeManager</param>
		/// <param name="args">The new DeviceType</param>
		public virtual void HandleDeviceTypeChange(Object source, Siemens.Welrator.Hmi.Utah.Device.DeviceTypeChangeEventArgs args) {}


		/// <summary>
		/// Makes IGridBase.BaseHandle necessary for the trafo set editors work, this member
		/// is not accessible through the Gridbase. In order to get back the handle to the base
		/// HmiObject the IGridBase interface is made visible.
		/// </summary>
		HmiObjectHandle IGridBase.GetBaseHandle()
		{
			return this.BaseHandle;
		}
		#endregion
		#region Protected Methodes
		/// <summary>
		/// This method is used for doing additional things after creating the viewdata
		/// </summary>
		protected virtual void DoPostDoOperation()
		{
		}
		/// <summary>
		/// This method can optionally overriden by a derivat, for doing additional things after
		/// connecting the viewdata 
		/// </summary>
		protected virtual void PostCreateGridAdapter()
		{
		}
		/// <summary>
		/// This method is used for hooking events in the derivat of the base grid class
		/// </summary>
		protected virtual void DoHookEvents()
		{
		}

		/// <summary>
		/// This method is used for unhooking events in the derivat base grid class
		/// </summary>
		protected virtual void DoUnHookEvents()
		{
		}

		/// <summary>
		/// This base handle property needs its grid type implementation
		/// in the underlying grid classes for primary and secondary grids
		/// </summary>
		protected virtual HmiObjectHandle BaseHandle
		{
			// The empty handle makes the base grid ask for and create objects without a parent;
			// derivates that filter by a parent override this.
			get {return HmiObjectHandle.Empty;}
		}


		/// <summary>
		/// This method collects all data objects that building the data model of the grid control
		/// for example used for disposing the data model
		/// </summary>
		/// <param name="dataObjects">a collection parameter that is used recursively for returning the data
		/// objects collected yet</param>
		/// <param name="grid"> the current grid instance that is analyzed accoddring to which data it uses</param>
		protected void CollectDataObjectsOfGrid(Hashtable dataObjects,IGrid grid)
		{
			if (grid != null)
			{
				if (grid.GridData != null)
				{
					// The hashtable serves as a set, so view data shared by several sub-grids is
					// recorded and later disposed only once.
					dataObjects[grid.GridData] = true;
				}
				foreach (IGrid innerGrid in grid.Bodies)
				{
					this.CollectDataObjectsOfGrid(dataObjects,innerGrid);
				}
				foreach (IGrid innerGrid in grid.RowHeaders)
				{
					this.CollectDataObjectsOfGrid(dataObjects,innerGrid);
				}
				foreach (IGrid innerGrid in grid.ColumnHeaders)
				{
					this.CollectDataObjectsOfGrid(dataObjects,innerGrid);
				}
			}
		}


		/// <summary>
		/// Optionally overriden by a derivat, dispose instance of the class
		/// </summary>
		public virtual void Dispose()
		{
			// Dispose may be called more than once; only the first call releases anything.
			if (isDisposed)
			{
				return;
			}
			isDisposed = true;
			if (gridAdapter != null)
			{
				this.gridAdapter.Dispose();
				gridAdapter=null;
			}
			if (this.safeResourceManager != null)
			{
				safeResourceManager.Dispose();
				safeResourceManager = null;
			}
			if (grid != null)
			{
				Hashtable dataObjects = new Hashtable();
				// The data objects are collected before the grid is disposed, because disposal may
				// drop the links from the grid to its data.
				this.CollectDataObjectsOfGrid(dataObjects,this.grid);
				grid.Dispose();
				// Every collected data object is cast to IViewData and then IDisposable, so all
				// grid data must implement both.
				foreach (object dataModelObj in dataObjects.Keys)
				{
					((IDisposable)(IViewData) dataModelObj).Dispose();
				}
				grid = null;
			}
			bodygrid = null; 
			grid = null;
			context = null;
			manager = null;
			hmiType = null;
			ObjectViewDataCreateHandler = null;
			transactionHost = null;
		}

		/// <summary>
		/// Method that is used for enabling/disabling of cration of new hmi objects
		/// </summary>
		/// <param name="enable">flag determining if creation of a new hmi object shall be enabled</param>
		protected virtual void EnableCreationOfObject(bool enable)
		{
			// Nothing happens when the input row already has the requested state, which keeps the
			// handler from being added twice.
			if (this.BodyGrid.DefaultInputRow != enable)
			{
				if (enable)
				{
					this.BodyGrid.DefaultInputRow = enable;
					// The same delegate instance is reused so that a later removal matches the one
					// that was added.
					if (ObjectViewDataCreateHandler == null)
					{
						ObjectViewDataCreateHandler = new HmiObjectViewDataCreateEventHandler(HandleCreate);
					}
					HmiObjectViewData viewData = this.ViewData as HmiObjectViewData;
					if (viewData != null)
					{
						viewData.CreateEvent += ObjectViewDataCreateHandler;
					}
					if (gridAdapter!=null)
					{
						if (gridAdapter.ReproductionSupport != null)
						{
							gridAdapter.ReproductionSupport.DisableObjectCreation = false;
						}
						this.gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
						this.gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.Default;
					}
				}
				else
				{
					this.BodyGrid.DefaultInputRow = enable;
					if (ObjectViewDataCreateHandler != null)
					{
						HmiObjectViewData viewData = this.ViewData as HmiObjectViewData;
						if (viewData != null)
						{
							viewData.CreateEvent -= ObjectViewDataCreateHandler;
						}
					}
					if (gridAdapter!=null)
					{
						if	(gridAdapter.ReproductionSupport != null)
						{
							gridAdapter.ReproductionSupport.DisableObjectCreation = true;
						}
						this.gridAdapter.BodyContextMenuMode = UtahGridAdapter.ContextMenuModes.None;
						this.gridAdapter.RowHeaderContextMenuMode = UtahGridAdapter.ContextMenuModes.None;
					}
				}
			}
		}

		/// <summary>
		/// Optionally overriden gets the title of the grid
		/// resource for the view
		/// </summary>
		public virtual string GridTitle
		{
			get
			{
				string title = string.Empty;
				// Without a resource manager, or without a "GridTitle" entry, the title is an
				// empty string.
				if (this.GridBaseSafeResourceManager != null)
				{
					title = this.GridBaseSafeResourceManager.GetString("GridTitle",title);
				}
				return title;
			}
		}

		/// <summary>
		/// The transactionManager used by the application
		/// </summary>
		public Siemens.Welrator.Hmi.Utah.Common.Services.ITransactionHost TransactionHost
		{
			get
			{
				return transactionHost;
			}
			set
			{
				transactionHost = value;
			}
		}


		/// <summary>
		/// gets the context of the grid. From the context objects like the managers used by the grid can  be fetched
		/// </summary>
		protected Siemens.Welrator.Hmi.Utah.Common.Base.IContext Context
		{
			get
			{
				return this.context;
			}
		}

		/// <summary>
		/// gets the manager used by the grid that is fetched out of the context
		/// </summary>
		protected Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjects Manager
		{
			get
			{
				return this.manager;
			}
		}

		/// <summary>
		/// gets the view data object that is connected in <see cref="DoConnectViewData"/>
		/// </summary>
		public virtual Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.IViewData ViewData
		{
			get
			{
				return this.gridviewdata;
			}
		}

		/// <summary>
		/// method that provides a data access collection of the data objects to be shown in the grid.
		/// </summary>
		/// <returns></returns>
		protected virtual Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectCollection GetHmiObjectCollection()
		{
			Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectCollection hmiCollection = null;
			if (this.manager != null)
			{
				// Objects are always returned sorted by name ascending, with no event filter, and
				// limited to the base handle.
				hmiCollection = this.manager.GetHmiObjectCollection((IHmiObjectCollectionEventFilter)null,this.BaseHandle,"Name ASC");
			}
			return hmiCollection;
		}
		/// <summary>
		/// This event handler is responsible for creating a new object in the grid. The default implementation
		/// is valid for all primary grids.
		/// </summary>
		/// <param name="sender">The view data the event was raised</param>
		/// <param name="args">The args that information about the new object</param>
		protected virtual void HandleCreate(object sender, HmiObjectViewDataCreateEventArgs args)
		{
			try
			{
				string name = null; 
				// When the name column is not in the view, the user cannot enter a name, so an
				// internal name is supplied for creation.
				if ((args.CreationHints != null) && 
					(args.CreationHints.UnaffectedColumns != null) && 
					(args.CreationHints.UnaffectedColumns.Contains("Name")))
				{
					// internal name is neccessary for object creation if name column not in view
					name = HmiObjectConstants.InternalObjectName;
				}
				IHmiObject hmiObj = manager.CreateHmiObject(this.BaseHandle,name);
				if (hmiObj != null)
				{
					// On failure or a null result NewObject is left unset, so no row is added.
					args.NewObject  = hmiObj;
				}
			}
			catch (SystemException exception)
			{
				// Only SystemException is caught and logged; other exceptions reach the caller of
				// the create event.
				PriSecGridsViewBaseDebug.LogException(this,exception);
			}
		}

		/// <summary>
		/// This method should be overriden by the grid implementations for fetching the underlying
		/// Hmi Objects.
		/// </summary>
		/// <returns> the rows of the universal grid indicated through the selected middle cells</returns>
		protected virtual Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Row[] DoHandleGridSelection(Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Cell[] selectedCells)
		{
			return null;
		}

		/// <summary>
		/// Fetches the safe resource manager for the grids resources
		/// </summary>
		protected SafeResourceManager GridBaseSafeResourceManager
		{
			get
			{
				if ((this.safeResourceManager == null)&& (this.viewResourceManager != null))
				{
					// The wrapper is created lazily on first use and disposed together with the
					// grid.
					this.safeResourceManager = new SafeResourceManager(this.viewResourceManager);
				}
				return this.safeResourceManager;
			}
		}
		#endregion // protected part
		#region Protected fields

		/// <summary>
		/// determines if the grid already beeing disposed
		/// </summary>
		protected bool isDisposed=false;

		/// <summary>
		/// the manager for providing the resources of the grid to the application 
		/// </summary>
		protected ResourceManager viewResourceManager;
		#endregion // protected members
		#region Privates

		/// <summary>
		/// caches the type of the hmi object that is used by the grid
		/// </summary>
		private Type hmiType;
		
		/// <summary>
		/// caches the abstractGrid that is providing all grid functionality to the application
		/// </summary>
		private IGrid grid;

		/// <summary>
		/// the body of the grid cached for performance
		/// </summary>
		private IGrid bodygrid;

		/// <summary>
		/// cached manager whois used for fetching the data for the grid
		/// </summary>
		private IHmiObjects manager;

		/// <summary>
		/// the cached IviewData of the grid
		/// </summary>
		private IViewData gridviewdata;

		/// <summary>
		/// the gridadapter that is connected to the acftual hmiobject collection
		/// </summary>
		private UtahGridAdapter gridAdapter;

		/// <summary>
		/// the transaction host of the application
		/// </summary>
		private ITransactionHost transactionHost;

		/// <summary>
		/// the eventhuandler that is registered to receive create events
		/// </summary>
		private HmiObjectViewDataCreateEventHandler ObjectViewDataCreateHandler=null;

		private Siemens.Welrator.Hmi.Utah.Common.Base.IContext context = null;

		private SafeResourceManager safeResourceManager = null;

		#endregion
	}
}
