/*
 * Base for a form that shows HMI objects in a grid, links the grid's selection to local, global
 * and focus services, and lets find and replace run over the first body of a grid. One of the two
 * DoInitialize overloads binds the view to a context and base handle and builds a private
 * ServiceContainer with selection, command, transaction and undo services. It then calls
 * DoInitializeUtahComponent, DoConnectViewData, DoGridSetup, HookEvents and DoOperation in that
 * order. The grid and gridAdapter fields are only read here and cleared in Dispose, so they must
 * already be set when DoGridSetup and HookEvents run. Dispose unhooks every event and releases
 * what initialization acquired.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.CrossReference;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using ServiceContainer = System.ComponentModel.Design.ServiceContainer;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;

public abstract partial class GridViewBase : UTAHForm, Framework.Resources.IView, System.IServiceProvider, ICommandTarget, IGridViewBase, IFindReplaceGrid, IFindReplaceBase, IViewPrinting
{
    #region constructor, destructor
    /// <summary>
    /// Every reference field starts as null, and the resource manager is requested with GetType(),
    /// which is the runtime subclass type rather than GridViewBase. The context, services and grid
    /// wiring only come later from DoInitialize, so a freshly constructed view has no services.
    /// </summary>
    public GridViewBase ()
    {
        snapIn = null;
        context = null;
        managerHost = null;
        baseHmiObject = null;
        hmiType = null;
        baseManager = null;
        serviceContainer = null;
        undoContext = null;
        transactionHost = null;
        viewResourceManager = UtahApplication.CachedResourceManager (GetType() );

        // DoInitializeComponent is virtual and runs inside the base constructor, before any
        // subclass constructor body. An override must therefore not rely on fields that the
        // subclass constructor assigns.
        DoInitializeComponent ();
    }

    /// <summary>
    /// Only records the HMI type. DoInitialize overwrites hmiType again with its own argument, so
    /// the value given here matters only until initialization.
    /// </summary>
    public GridViewBase (Type hmiType)
        :
        this ()
    {
        this.hmiType = hmiType;
    }

    #endregion

    /// <summary>
    /// Standalone initialization in which the view owns its services. It creates its own
    /// TransactionHost and asks IUndoContextCreateService for a new undo context, and it sets
    /// externalServices to false so that Dispose later disposes that undo context. With a null
    /// context nothing runs past the resource step. Without a manager host or hmiType the grid is
    /// never set up, hooked or operated.
    /// </summary>
    public void DoInitialize (IContext context, HmiObjectHandle baseHandle, Type hmiType, ISnapIn snapIn, IHmiObjectMemberSelector memberSelector)
    {
        this.context = context;
        BaseHandle = baseHandle;
        this.hmiType = hmiType;
        this.snapIn = snapIn;

        // ResourceManager reads the context field, so it can only be non-null once context has
        // been assigned above.
        if (ResourceManager != null)
        {
            ResourceManager.CreateResource (this.context, this);
        }

        if (this.context != null)
        {
            managerHost = this.context.GetService (typeof (IManagerHost) ) as IManagerHost;
            serviceContainer = new ServiceContainer ();
            externalServices = false;

            // The event manager is fetched only when none is set yet, and it is taken from the
            // parent context rather than from this one.
            if (eventManager == null)
            {
                IContext parent = context.Parent;
                eventManager = (IEventManager)parent.GetService (typeof (IEventManager) );
            }

            if (managerHost != null && this.hmiType != null && serviceContainer != null)
            {
                // baseManager is the manager that the host returns for hmiType. It is later handed
                // to the grid adapter and used for resolving the base object's device and for
                // localizing folder names.
                baseManager = managerHost [this.hmiType];

                transactionHost = new TransactionHost ();
                transactionHost.Context = this.context;

                // The headline and the subclass data binding are created before the services are
                // registered. DoConnectViewData also runs before DoGridSetup, so a grid that an
                // override builds there is in place when the adapter is set up.
                DoInitializeUtahComponent ();
                DoConnectViewData (memberSelector);

                localSelectionService = new LocalSelectionService ();

                if (localSelectionService != null)
                {
                    serviceContainer.AddService (typeof (ISelectionService), localSelectionService);
                }

                // Registering the view itself as ICommandTarget lets callers reach OnCommand
                // through GetService, which asks this private container first.
                serviceContainer.AddService (typeof (ICommandTarget), this);

                if (transactionHost != null)
                {
                    IUndoContextCreateService undoContextCreateService = this.context.GetService (typeof (IUndoContextCreateService) ) as IUndoContextCreateService;

                    if (undoContextCreateService != null)
                    {
                        // ITransactionHost and IUndoContext are registered only when an undo
                        // context was actually created. Without the create service, or when
                        // creation returns null, both stay unregistered and the fields keep
                        // whatever they hold.
                        undoContext = undoContextCreateService.CreateUndoContext (false);

                        if (undoContext != null)
                        {
                            undoContext.EnableDesignerTransactionUndoService (transactionHost, null);

                            serviceContainer.AddService (typeof (ITransactionHost), transactionHost);
                            serviceContainer.AddService (typeof (IUndoContext), undoContext);
                        }
                    }
                }

                // DoGridSetup comes after the transaction and undo wiring, because the adapter
                // receives the transactionHost that was created above.
                DoGridSetup ();

                // The focus service has to be fetched before HookEvents, which subscribes to its
                // SelectionChanged event only when it is non-null.
                globalFocusService = this.context.GetService (typeof (IGlobalFocusService) ) as IGlobalFocusService;

                HookEvents ();

                // DoOperation runs only after HookEvents, so every handler is already attached
                // when the grid's own DoOperation is called.
                DoOperation ();
            }
        }
    }

    /// <summary>
    /// Initialization for a view hosted next to others that already share a transaction host and an
    /// undo context. Both are read from the given container and registered again in a new private
    /// container. externalServices is set to true, so Dispose removes the shared undo context but
    /// never disposes it. The event manager is read from this context, and the parent is used only
    /// when that lookup returns null.
    /// </summary>
    public void DoInitialize (IServiceContainer serviceContainer, IContext context, HmiObjectHandle baseHandle, Type hmiType, ISnapIn snapIn, IHmiObjectMemberSelector memberSelector)
    {
        this.context = context;
        BaseHandle = baseHandle;
        this.hmiType = hmiType;
        this.snapIn = snapIn;

        // The transaction host is read from the caller's container before any other step. Its
        // Context is assigned later without a null check, so the container must supply one
        // whenever the setup branch runs.
        transactionHost = serviceContainer.GetService (typeof (ITransactionHost) ) as ITransactionHost;

        if (ResourceManager != null)
        {
            ResourceManager.CreateResource (this.context, this);
        }

        if (this.context != null)
        {
            managerHost = this.context.GetService (typeof (IManagerHost) ) as IManagerHost;
            eventManager = (IEventManager)context.GetService (typeof (IEventManager) );
            this.serviceContainer = new ServiceContainer ();
            this.serviceContainer.AddService (typeof (ITransactionHost), transactionHost);
            // The caller's IUndoContext is copied both into the private container and into the
            // undoContext field. Dispose uses the field to decide whether there is an entry to
            // remove.
            this.serviceContainer.AddService (typeof (IUndoContext), serviceContainer.GetService (typeof (IUndoContext) ) );
            undoContext = serviceContainer.GetService (typeof (IUndoContext) ) as IUndoContext;
            // Marks the undo context as borrowed, which keeps Dispose from disposing it.
            externalServices = true;

            if (eventManager == null)
            {
                IContext parent = context.Parent;
                eventManager = (IEventManager)parent.GetService (typeof (IEventManager) );
            }

            if (managerHost != null && this.hmiType != null && this.serviceContainer != null)
            {
                baseManager = managerHost [this.hmiType];

                // Binds the borrowed transaction host to this view's context before the grid
                // adapter receives it in DoGridSetup.
                transactionHost.Context = this.context;

                DoInitializeUtahComponent ();
                DoConnectViewData (memberSelector);

                localSelectionService = new LocalSelectionService ();

                if (localSelectionService != null)
                {
                    this.serviceContainer.AddService (typeof (ISelectionService), localSelectionService);
                }

                this.serviceContainer.AddService (typeof (ICommandTarget), this);

                // Unlike the standalone overload, no undo context is created here. The view uses
                // whatever the caller's container supplied.
                DoGridSetup ();

                globalFocusService = this.context.GetService (typeof (IGlobalFocusService) ) as IGlobalFocusService;

                HookEvents ();

                DoOperation ();
            }
        }
    }

    /// <summary>
    /// Gathers the view data of the grid and of all its nested bodies and headers, disposes the
    /// grid, and then disposes each data object. Collecting first means the Bodies, RowHeaders and
    /// ColumnHeaders lists are read while the grid is still alive. Because the Hashtable keys form
    /// a set, a data object shared by several sub-grids is disposed only once.
    /// </summary>
    public static void DisposeGridWithDataObjects (IGrid grid)
    {
        if (grid != null)
        {
            Hashtable htDataObjects = new ();

            CollectDataObjectsOfGrid (htDataObjects, grid);
            grid.Dispose ();

            foreach (IViewData viewData in htDataObjects.Keys)
            {
                viewData.Dispose ();
            }
        }
    }

    /// <summary>
    /// Depth-first walk over Bodies, RowHeaders and ColumnHeaders that stores each non-null
    /// GridData as a key. For example, when a body and a row header share one data object, the key
    /// is written twice but the table keeps a single entry.
    /// </summary>
    protected static void CollectDataObjectsOfGrid (Hashtable dataObjects, IGrid grid)
    {
        if (grid != null)
        {
            if (grid.GridData != null)
            {
                dataObjects [grid.GridData] = true;
            }

            foreach (IGrid child in grid.Bodies)
            {
                CollectDataObjectsOfGrid (dataObjects, child);
            }

            foreach (IGrid child in grid.RowHeaders)
            {
                CollectDataObjectsOfGrid (dataObjects, child);
            }

            foreach (IGrid child in grid.ColumnHeaders)
            {
                CollectDataObjectsOfGrid (dataObjects, child);
            }
        }
    }

    /// <summary>
    /// isDisposed makes a second call return at once. This matters because HandleObjectDeleted
    /// calls Dispose(true) itself, and the form can be disposed again after that. Events are
    /// unhooked first, while grid, eventManager and the services are still set, because
    /// UnHookEvents needs them to find each subscription.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
        if (isDisposed)
        {
            return;
        }

        isDisposed = true;

        if (disposing)
        {
            UnHookEvents ();

            // The adapter is disposed before the grid, and the grid is disposed together with all
            // of its data objects.
            if (gridAdapter != null)
            {
                gridAdapter.Dispose ();
                gridAdapter = null;
            }

            if (grid != null)
            {
                DisposeGridWithDataObjects (grid);
                grid = null;
            }

            lastSelectedGrid = null;

            // Services are removed from the private container one at a time. In both
            // initialization modes the transaction host is only dropped and never disposed.
            if (serviceContainer != null)
            {
                if (transactionHost != null)
                {
                    serviceContainer.RemoveService (typeof (ITransactionHost) );
                    transactionHost = null;
                }

                if (undoContext != null)
                {
                    serviceContainer.RemoveService (typeof (IUndoContext) );

                    // Only an undo context that this view created itself is disposed. One borrowed
                    // from the caller's container stays alive for its other users.
                    if (!externalServices)
                    {
                        undoContext.Dispose ();
                    }

                    undoContext = null;
                }

                if (localSelectionService != null)
                {
                    serviceContainer.RemoveService (typeof (ISelectionService) );
                    localSelectionService.SetPrimarySelection (null);
                    localSelectionService = null;
                }
            }

            if (globalFocusService != null)
            {
                // Clears the shared focus service's selected text whenever any is set, including a
                // text handle that OnGlobalSelectionChanged may have taken from this view.
                if (globalFocusService.SelectedText != null)
                {
                    globalFocusService.SelectedText = null;
                }

                globalFocusService = null;
            }

            if (viewHeadline != null)
            {
                viewHeadline.Dispose ();
                viewHeadline = null;
            }

            baseHmiObject = null;
            baseManager = null;
            eventManager = null;
            globalSelectionService = null;
            hmiObjectCollectionEvents = null;
            hmiType = null;
            managerHost = null;
            serviceContainer = null;
            snapIn = null;
            viewResourceManager = null;
        }

        // The context is released after base disposal. Unlike the other references, it is also
        // cleared when disposing is false.
        base.Dispose (disposing);
        context = null;
    }
    #region interface IGridViewBase

    /// <summary>
    /// Sends the new grid selection to the local selection service. It then stores the first column
    /// and first row of the first selected area as currentColumnId and currentRowId, so that
    /// SearchStartPosition can later start a search from that cell. The ids are stored only when
    /// the cell lookup returns a cell.
    /// </summary>
    protected virtual void grid_OnSelect (object sender, SelectEventArgs arg)
    {
        if (sender is IGrid selectedGrid && selectedGrid.GridData != null)
        {
            SetSelection (selectedGrid, arg.SelectedAreas);

            if (arg.SelectedAreas.Count > 0)
            {
                IAreaData aData = selectedGrid.GridData.RetrieveAreaData (arg.SelectedAreas [0]);
                // The cell is addressed by the first column identifier and the first row
                // identifier of the contained area, and RowIdentifiers is expected to be an object
                // array.
                CellDescription cell = aData [aData.ContainedArea.ColumnIdentifiers [0],
                                             ( (object [])aData.ContainedArea.RowIdentifiers ) [0]];

                if (cell != null)
                {
                    ObjectAttribute attribute = cell.Content;
                    currentRowId = ( (object [])aData.ContainedArea.RowIdentifiers ) [0];
                    currentColumnId = aData.ContainedArea.ColumnIdentifiers [0];
                }
            }
        }
    }

    /// <summary>
    /// For every selected row other than DefaultRow, reads the cell in the "_mostleftcolumn_"
    /// column of that row and collects the object the cell refers to. Rows whose area, cell or
    /// content is missing are skipped. A row that appears in several areas is added once per area,
    /// so the result can hold the same object more than once.
    /// </summary>
    public ICollection HmiObjectsFromGridSelection (Selection gridSelection, IGrid selectedGrid)
    {
        ArrayList result = new ();

        foreach (AreaDescription area in gridSelection)
        {
            foreach (object rowId in (object [])area.RowIdentifiers)
            {
                // The comparison is between object references, so only that exact sentinel row
                // object is skipped.
                if (rowId != AreaDescription.DefaultRow)
                {
                    IAreaData aData = selectedGrid.GridData.RetrieveAreaData (new AreaDescription (new string [] {"_mostleftcolumn_"},
                                                                              new object [] {rowId}) );

                    if (aData != null)
                    {
                        CellDescription cell = aData [aData.ContainedArea.ColumnIdentifiers [0],
                                                     ( (object [])aData.ContainedArea.RowIdentifiers ) [0]];

                        if (cell != null)
                        {
                            ObjectAttribute attribute = cell.Content;

                            if (attribute != null)
                            {
                                result.Add (attribute.ReferringObject);
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Records selectedGrid as lastSelectedGrid so that RefreshSelection can send its selection
    /// again later, and gives the local selection service a newly built collection. For
    /// HmiObjectViewData grids, the row identifiers of each area are converted into device proxies
    /// and appended. Other grids go through HmiObjectsFromGridSelection. A selection with no areas
    /// passes an empty list.
    /// </summary>
    public void SetSelection (IGrid selectedGrid, Selection gridSelection)
    {
        lastSelectedGrid = selectedGrid;
        ICollection selection = new ArrayList ();

        foreach (AreaDescription area in gridSelection)
        {
            if (selectedGrid != null && selectedGrid.GridData is HmiObjectViewData)
            {
                ICollection deviceProxies = HmiObjectViewData.ConvertToIHmiObjectDeviceProxyCollection ((object [])area.RowIdentifiers, context);

                if (deviceProxies != null)
                {
                    ( (ArrayList)selection ).AddRange (deviceProxies);
                }
            }

            else
            {
                selection = HmiObjectsFromGridSelection (gridSelection, selectedGrid);
            }
        }

        // localSelectionService is created only in the setup branch of DoInitialize, so this call
        // relies on initialization having reached that point.
        localSelectionService.SetSelectedComponents (selection);
    }

    /// <summary>
    /// Sends the current selection of whichever grid reported one last time again, checking only
    /// the first body and the first row header. When lastSelectedGrid is neither of these, nothing
    /// is sent. OnDeviceTypeChanged uses this to rebuild the selection from the grid's present
    /// state.
    /// </summary>
    protected void RefreshSelection ()
    {
        if (grid != null)
        {
            IGrid body = null;

            if (grid.Bodies != null && grid.Bodies.Count > 0)
            {
                body = grid.Bodies [0];
            }

            IGrid rowHeader = null;

            if (grid.RowHeaders != null && grid.RowHeaders.Count > 0)
            {
                rowHeader = grid.RowHeaders [0];
            }

            if (lastSelectedGrid == body)
            {
                if (body.Selection != null)
                {
                    SetSelection (body, body.Selection);
                }
            }

            else if ( (lastSelectedGrid == rowHeader) && (rowHeader.Selection != null) )
            {
                SetSelection (rowHeader, rowHeader.Selection);
            }
        }
    }

    #endregion

    /// <summary>
    /// Reacts only when the changed device equals the device of this view's base object, which is
    /// resolved through baseManager's context. RefreshSelection then runs SetSelection again, which
    /// rebuilds the device proxy list for HmiObjectViewData grids. Without a baseManager the device
    /// stays null and the comparison is made against null.
    /// </summary>
    protected virtual void OnDeviceTypeChanged (object source, DeviceTypeChangeEventArgs e)
    {
        IHmiObject device = null;

        if (baseManager != null)
        {
            IHmiObject baseHmiObiject = BaseHandle.GetHmiObject (baseManager.Context);
            device = baseHmiObiject?.Device;
        }

        if (e.DeviceHmiObject != null && e.DeviceHmiObject.Equals (device) )
        {
            RefreshSelection ();
        }
    }

    #region methods

    /// <summary>
    /// Called from the constructor, so only fixed theme values can be applied here; no context or
    /// service exists yet.
    /// </summary>
    protected virtual void DoInitializeComponent ()
    {
        BackColor = Colors.SnapInBackgroundDefault;
        Font = FontMetrics.DefaultFont;
    }

    /// <summary>
    /// The headline is added only when ShowHeadline was set to true before DoInitialize ran. Its
    /// text comes from the "ViewHeadline" resource and falls back to the runtime type name. Dock
    /// Fill makes it take the client space that other docked controls leave free.
    /// </summary>
    protected virtual void DoInitializeUtahComponent ()
    {
        if (showHeadline)
        {
            viewHeadline = new SnapInBackground ();
            viewHeadline.BackColor = BackColor;
            viewHeadline.Dock = DockStyle.Fill;
            viewHeadline.HeadLineText = GetViewResourceString ("ViewHeadline", GetType().Name);

            Controls.Add (viewHeadline);
        }
    }

    /// <summary>
    /// Hook for subclasses that receives the member selector given to DoInitialize. It runs before
    /// the services are registered and before DoGridSetup.
    /// </summary>
    protected virtual void DoConnectViewData (IHmiObjectMemberSelector memberSelector)
    {
    }

    /// <summary>
    /// Does nothing unless both grid and gridAdapter are set. The adapter receives the manager,
    /// resource manager, base handle and transaction host gathered during DoInitialize.
    /// </summary>
    protected virtual void DoGridSetup ()
    {
        if (grid != null && gridAdapter != null)
        {
            gridAdapter.Setup (grid, baseManager, viewResourceManager, BaseHandle, transactionHost);
        }
    }

    protected virtual void DoOperation ()
    {
        if (grid != null)
        {
            grid.DoOperation ();
        }
    }

    /// <summary>
    /// The title changes only when the form's direct parent is an IEditFrame; in any other case the
    /// call has no effect.
    /// </summary>
    protected virtual void SetFrameTitle (string frameTitle)
    {
        if (Parent is IEditFrame editFrame)
        {
            editFrame.Text = frameTitle;
        }
    }

    /// <summary>
    /// A missing resource, or one that is not a string, yields an empty string.
    /// </summary>
    protected virtual string GetViewResourceString (string name)
    {
        return GetViewResource (name) as string ?? string.Empty;
    }

    /// <summary>
    /// Falls back to defaultName when the resource is missing, is not a string, or could not be
    /// read.
    /// </summary>
    protected virtual string GetViewResourceString (string name, string defaultName)
    {
        return GetViewResource (name) as string ?? defaultName;
    }

    /// <summary>
    /// ResourceManager.GetObject returns null for an unknown name. A
    /// MissingManifestResourceException is logged and also results in null, while any other
    /// exception propagates. Without a resource manager the result is null.
    /// </summary>
    protected virtual object GetViewResource (string name)
    {
        object attributeObject = null;

        if (viewResourceManager != null)
        {
            try
            {
                attributeObject = viewResourceManager.GetObject (name);
            }

            catch (MissingManifestResourceException e)
            {
                ErrorService.AddMessageToLogFile (this, e);
            }
        }

        return attributeObject;
    }

    /// <summary>
    /// Read from the context again on every access, and null until DoInitialize has set the
    /// context.
    /// </summary>
    protected IResourceManager ResourceManager
    {
        get
        {
            IResourceManager resourceManager = null;

            if (context != null)
            {
                resourceManager = (IResourceManager)context.GetService (typeof (IResourceManager) );
            }

            return resourceManager;
        }
    }

    protected bool ShowHeadline
    {
        get => showHeadline;
        set => showHeadline = value;
    }

    #endregion

    #region virtual methods

    /// <summary>
    /// Builds the name as prefix + object name + suffix from the "ViewNamePrefix" and
    /// "ViewNameSuffix" resources. For example, a prefix of "Screen: ", the name "Main" and an
    /// empty suffix give "Screen: Main". Without a base object only the prefix and suffix remain.
    /// </summary>
    public virtual string GetViewName ()
    {
        string name = string.Empty;

        if (baseHmiObject != null)
        {
            name = baseHmiObject.Name;

            // Only folders have their stored name treated as a key into the manager's strings, and
            // a non-empty result replaces it. Every other object keeps its raw name.
            if (baseHmiObject.HmiType == TypeResolver.Folder
            && baseManager is IHmiObjectManagerResources resources )
            {
                string displayName = resources.GetString (name);

                if (!string.IsNullOrEmpty (displayName) )
                {
                    name = displayName;
                }
            }
        }

        string prefix = GetViewResourceString ("ViewNamePrefix");
        string suffix = GetViewResourceString ("ViewNameSuffix");

        return prefix + name + suffix;
    }

    /// <summary>
    /// Returns the display name of the property called columnID on baseObject, found through the
    /// property list of the object's TypeConverter. The finally block falls back to columnID on
    /// every path that leaves the result empty. For example, an unknown columnID makes the indexer
    /// return null, and reading DisplayName then throws a NullReferenceException. That exception is
    /// logged, and columnID is returned.
    /// </summary>
    protected String GetColumnName (Object baseObject, String columnID)
    {
        String result = String.Empty;

        try
        {
            if (baseObject != null && columnID != String.Empty)
            {
                TypeConverter typeConverter = TypeDescriptor.GetConverter (baseObject);

                if (typeConverter != null)
                {
                    PropertyDescriptorCollection propDescriptors = typeConverter.GetProperties (baseObject);

                    if (propDescriptors != null)
                    {
                        result = propDescriptors [columnID].DisplayName;
                    }
                }
            }
        }

        catch (OutOfMemoryException)
        {
            throw;
        }

        catch (StackOverflowException)
        {
            throw;
        }

        catch (SystemException e)
        {
            ErrorService.AddMessageToLogFile (this, e);
        }

        finally
        {
            if (result == String.Empty)
            {
                result = columnID;
            }
        }

        return result;
    }

    #endregion

    #region event handling

    /// <summary>
    /// Lets the base class scale the child controls but then restores the form's own size, so
    /// automatic scaling never resizes the view itself.
    /// </summary>
    protected override void ScaleCore (float dx, float dy)
    {
        Size aSize = Size;

        base.ScaleCore (dx, dy);

        if (aSize != Size)
        {
            Size = aSize;
        }
    }

    /// <summary>
    /// Subscribes to every event the view reacts to, and UnHookEvents removes them handler for
    /// handler. Only the first body and the first column header are wired. The collection events
    /// and MatrixChangedEvent are guarded by hmiObjectCollectionEvents being null, so a repeated
    /// call does not add those twice. The other subscriptions would be added again on a repeated
    /// call.
    /// </summary>
    protected virtual void HookEvents ()
    {
        if (baseHmiObject == null)
        {
            // The base object is resolved from BaseHandle in the view's own context and cached
            // until UnHookEvents clears it.
            baseHmiObject = BaseHandle.GetHmiObject (context);
        }

        if (baseHmiObject != null)
        {
            ((IHmiObjectEvents)baseHmiObject).ObjectRenamedEvent += HandleObjectRenamed;
            ((IHmiObjectEvents)baseHmiObject).ObjectDeletedEvent += HandleObjectDeleted;
        }

        if (grid != null && grid.Bodies.Count > 0)
        {
            grid.Bodies [0].SelectEvent += grid_OnSelect;
        }

        if (eventManager != null)
        {
            // Events are looked up in the event manager by name. The device type handler is stored
            // in a field so that exactly this delegate can be removed later.
            eventManager ["CultureChanged"].Targets += new HmiObjectEventHandler (OnCultureChanged);
            deviceTypeChangeEventHandler = OnDeviceTypeChanged;
            eventManager ["DeviceTypeChanged"].Targets += deviceTypeChangeEventHandler;
        }

        if (grid != null)
        {
            if (grid.Bodies.Count > 0)
            {
                grid.Bodies [0].BaseControl.MouseUp += MouseUpEventHandler;

                if (hmiObjectCollectionEvents == null)
                {
                    HmiObjectViewData objData = grid.Bodies [0].GridData as HmiObjectViewData;

                    if (objData != null)
                    {
                        grid.Bodies [0].GridData.MatrixChangedEvent += OnGridMatrixChanged;

                        // The data's collection must implement IHmiObjectCollectionEvents. Its
                        // moved, added and removed notifications all lead to OnCollectionChanged.
                        hmiObjectCollectionEvents = (IHmiObjectCollectionEvents)objData.Collection;

                        if (hmiObjectCollectionEvents != null)
                        {
                            hmiObjectCollectionEvents.ObjectPositionChangedEvent += OnCollectionChanged;
                            hmiObjectCollectionEvents.ObjectAddedEvent += OnCollectionChanged;
                            hmiObjectCollectionEvents.ObjectRemovedEvent += OnCollectionChanged;
                        }
                    }
                }
            }

            if (grid.ColumnHeaders.Count > 0)
            {
                grid.ColumnHeaders [0].ColumnChangedEvent += OnColumnChanged;
                grid.ColumnHeaders [0].SortedChangeEvent += OnSortedChangeEvent;
            }

            if (grid.Bodies.Count > 0)
            {
                grid.Bodies [0].HorizontallyRebuiltEvent += OnGridHorizontallyRebuilt;
            }
        }

        // GlobalSelectionService is a lazily filled property, so this line also performs the first
        // lookup of the service from the context.
        if (GlobalSelectionService != null)
        {
            GlobalSelectionService.SelectionChanged += OnGlobalSelectionChanged;
        }

        if (globalFocusService != null)
        {
            globalFocusService.SelectionChanged += OnGlobalFocusChanged;
        }
    }

    /// <summary>
    /// Removes the subscriptions made by HookEvents in the same order, skipping members that are
    /// null. baseHmiObject and globalSelectionService are cleared here, so a later HookEvents
    /// fetches them again.
    /// </summary>
    protected virtual void UnHookEvents ()
    {
        if (baseHmiObject != null)
        {
            ((IHmiObjectEvents)baseHmiObject).ObjectRenamedEvent -= HandleObjectRenamed;
            ((IHmiObjectEvents)baseHmiObject).ObjectDeletedEvent -= HandleObjectDeleted;
            baseHmiObject = null;
        }

        if (grid != null && grid.Bodies.Count > 0)
        {
            grid.Bodies [0].SelectEvent -= grid_OnSelect;
        }

        if (eventManager != null)
        {
            Siemens.Welrator.Hmi.Utah.Common.Services.IEvent theCultureChangedEvent = eventManager ["CultureChanged"];

            if (theCultureChangedEvent != null)
            {
                // A new delegate for the same instance method compares equal to the one that was
                // added, so the removal works without keeping the original delegate.
                theCultureChangedEvent.Targets -= new HmiObjectEventHandler (OnCultureChanged);
            }

            if (deviceTypeChangeEventHandler != null)
            {
                eventManager ["DeviceTypeChanged"].Targets -= deviceTypeChangeEventHandler;
                deviceTypeChangeEventHandler = null;
            }
        }

        if (grid != null)
        {
            if (grid.Bodies.Count > 0)
            {
                grid.Bodies [0].BaseControl.MouseUp -= MouseUpEventHandler;

                if (hmiObjectCollectionEvents != null)
                {
                    hmiObjectCollectionEvents.ObjectPositionChangedEvent -= OnCollectionChanged;
                    hmiObjectCollectionEvents.ObjectAddedEvent -= OnCollectionChanged;
                    hmiObjectCollectionEvents.ObjectRemovedEvent -= OnCollectionChanged;

                    // MatrixChangedEvent is removed inside the same branch, so only when
                    // hmiObjectCollectionEvents is set.
                    if (grid.Bodies [0].GridData != null)
                    {
                        grid.Bodies [0].GridData.MatrixChangedEvent -= OnGridMatrixChanged;
                    }
                }
            }

            if (grid.ColumnHeaders.Count > 0)
            {
                grid.ColumnHeaders [0].ColumnChangedEvent -= OnColumnChanged;
                grid.ColumnHeaders [0].SortedChangeEvent -= OnSortedChangeEvent;
            }

            if (grid.Bodies.Count > 0)
            {
                grid.Bodies [0].HorizontallyRebuiltEvent -= OnGridHorizontallyRebuilt;
            }
        }

        if (GlobalSelectionService != null)
        {
            GlobalSelectionService.SelectionChanged -= OnGlobalSelectionChanged;
            globalSelectionService = null;
        }

        if (globalFocusService != null)
        {
            globalFocusService.SelectionChanged -= OnGlobalFocusChanged;
        }
    }

    /// <summary>
    /// Acts only when the global selection names this view as its focus service provider, the body
    /// has not been disposed and a focus service exists. It examines the first cell of the first
    /// selected area. If that cell's object is a text object, its handle becomes the focused text.
    /// Otherwise, a valid non-empty handle to a text object held in the cell's member is used. In
    /// every other case the focused text is reset to null.
    /// </summary>
    private void OnGlobalSelectionChanged (object sender, EventArgs e)
    {
        IGrid body = null;

        // Without a main grid, the last selected grid is examined as the body.
        if (grid == null)
        {
            body = lastSelectedGrid;
        }

        else
        {
            body = grid.Bodies [0];
        }

        if (GlobalSelectionService != null && GlobalSelectionService.FocusServiceProvider == this
        && body != null && !body.IsDisposed && globalFocusService != null)
        {
            if (body.Selection != null && body.Selection.Count > 0 && body.GridData != null)
            {
                IAreaData aData = body.GridData.RetrieveAreaData (body.Selection [0]);

                // A row index of -1 or less means the row is no longer found in the data. The cell
                // is then not read, and the focused text is reset.
                if (aData != null && ( (object [])aData.ContainedArea.RowIdentifiers ) [0] != null && body.GridData.IndexFromRow (( (object [])aData.ContainedArea.RowIdentifiers ) [0]) > -1)
                {
                    CellDescription cell = aData [aData.ContainedArea.ColumnIdentifiers [0],
                                                 ( (object [])aData.ContainedArea.RowIdentifiers ) [0]];

                    if (cell != null)
                    {
                        ObjectAttribute attribute = cell.Content;

                        if (attribute != null)
                        {
                            object referringObject = attribute.ReferringObject;

                            if (referringObject is IHmiObject hmiObject)
                            {
                                if (hmiObject.HmiType == TypeResolver.TextObject || hmiObject.HmiType == TypeResolver.UITextObject)
                                {
                                    globalFocusService.SelectedText = hmiObject.Handle;
                                    return;
                                }
                            }

                            // when selected cell is not a text object, check whether its member refers to one.
                            if (referringObject is IPropertyAccess properties
                            && attribute.MemberName != string.Empty)
                            {
                                try
                                {
                                    // The handle is accepted only when the read succeeds, the
                                    // value is an HmiObjectHandle and, for objects that implement
                                    // IPropertyValid, the value also passes the validity check for
                                    // that member.
                                    object property = properties.GetProperty (attribute.MemberName, out PropertyResults errorCode);

                                    if (errorCode == PropertyResults.Success
                                    && property is HmiObjectHandle handle
                                    && (!(referringObject is IPropertyValid validity) || validity.IsValid (attribute.MemberName, property)) )
                                    {
                                        if (!handle.IsEmpty)
                                        {
                                            if (handle.HmiType == TypeResolver.TextObject || handle.HmiType == TypeResolver.UITextObject)
                                            {
                                                globalFocusService.SelectedText = handle;
                                                return;
                                            }
                                        }
                                    }
                                }

                                catch (OutOfMemoryException)
                                {
                                    throw;
                                }

                                catch (StackOverflowException)
                                {
                                    throw;
                                }

                                catch (SystemException exc)
                                {
                                    ErrorService.AddMessageToLogFile (this, exc);
                                }
                            }
                        }
                    }
                }
            }

            // after all of this we still didn't find the text we're looking for.
            globalFocusService.SelectedText = null;
        }
    }

    private void OnCollectionChanged (object sender, HmiObjectEventArgs args)
    {
        // Collection, matrix, column and sort changes raise DataChanged only while
        // GridForFindReplace is the main grid. When a subclass points find and replace at another
        // grid, these changes are not reported.
        if (grid == GridForFindReplace)
        {
            FireDataChangedEvent ();
        }
    }

    private void OnGridMatrixChanged (MatrixChangeEventArgs args)
    {
        if (grid == GridForFindReplace)
        {
            FireDataChangedEvent ();
        }
    }

    private void OnColumnChanged (object sender, ColumnChangedEventArgs args)
    {
        if (grid == GridForFindReplace)
        {
            FireDataChangedEvent ();
        }
    }

    private void OnSortedChangeEvent (object sender, EventArgs args)
    {
        if (grid == GridForFindReplace)
        {
            FireDataChangedEvent ();
        }
    }

    /// <summary>
    /// Keeps the frame title in step with the new name of the base object.
    /// </summary>
    private void HandleObjectRenamed (object sender, ObjectRenamedEventArgs args)
    {
        SetFrameTitle (GetViewName () );
    }

    /// <summary>
    /// Marks the title as deleted and then disposes the view at once, which also unhooks this
    /// handler. The isDisposed flag turns later Dispose calls into no-ops.
    /// </summary>
    private void HandleObjectDeleted (object sender, HmiObjectEventArgs args)
    {
        SetFrameTitle (GetViewName () + "(Deleted!)");
        Dispose (true);
    }

    /// <summary>
    /// Moves the local service's primary selection to the changed object. Before initialization has
    /// created the service, nothing happens.
    /// </summary>
    protected virtual void SelectedObjectChanged (IHmiObject changedObject)
    {
        if (localSelectionService != null)
        {
            localSelectionService.SetPrimarySelection (changedObject);
        }
    }

    /// <summary>
    /// Sets every body and row header to active when the focus service's active view is this form,
    /// and to inactive otherwise. Column headers are not touched.
    /// </summary>
    protected virtual void OnGlobalFocusChanged (object sender, EventArgs e)
    {
        if (globalFocusService != null)
        {
            if (globalFocusService.ActiveView != null && globalFocusService.ActiveView.Control == this )
            {
                // This SnapIn has the focus so activate the grid.
                if (grid != null)
                {
                    foreach (IGrid theBody in grid.Bodies)
                    {
                        theBody.Active = true;
                    }

                    foreach (IGrid theRowHeader in grid.RowHeaders)
                    {
                        theRowHeader.Active = true;
                    }
                }
            }

            else
            {
                // This SnapIn don't have the focus so deactivate the grid.
                if (grid != null)
                {
                    foreach (IGrid theBody in grid.Bodies)
                    {
                        theBody.Active = false;
                    }

                    foreach (IGrid theRowHeader in grid.RowHeaders)
                    {
                        theRowHeader.Active = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ReleaseAllResources drops the cached resource sets, so the next lookups load strings for the
    /// new UI culture. The headline is then given its new text, and the frame title is refreshed
    /// once a base object is known.
    /// </summary>
    protected virtual void OnCultureChanged (object sender, HmiObjectEventArgs args)
    {
        if (viewResourceManager != null)
        {
            viewResourceManager.ReleaseAllResources ();
        }

        if (viewHeadline != null)
        {
            viewHeadline.HeadLineText = GetViewResourceString ("ViewHeadline", GetType().Name);
            viewHeadline.Refresh ();
        }

        if (baseHmiObject != null)
        {
            SetFrameTitle (GetViewName () );
        }
    }

    #endregion

    #region IGridViewBase

    /// <summary>
    /// Setting a non-empty handle selects the matching row in the first body, keyed by that body's
    /// first column. When hmiType is the handle's type or derives from it, the row of the object's
    /// base object is selected. A folder handle selects the top row, but only while the body has no
    /// selection. Empty handles, objects that cannot be resolved, and grids without data or columns
    /// only have the value stored.
    /// </summary>
    public virtual HmiObjectHandle SelectedHandle
    {
        get => selectedHandle;

        set
        {
            selectedHandle = value;

            if (!selectedHandle.IsEmpty)
            {
                IHmiObject hmiObject = selectedHandle.GetHmiObject (context);

                if (hmiObject != null)
                {
                    if (grid != null)
                    {
                        if (grid.GridData != null && grid.Bodies.Count > 0 && grid.Bodies [0].Columns.Count > 0)
                        {
                            string theKeyColumn = grid.Bodies [0].Columns [0].Identifier;
                            object theRowId = null;

                            if (selectedHandle.HmiType.IsAssignableFrom (hmiType) )
                            {
                                theRowId = HmiObjectViewData.ConvertToRowIdentifier (hmiObject.BaseHmiObject);
                            }

                            else if (selectedHandle.HmiType.IsAssignableFrom (TypeResolver.Folder)
                            && grid.Bodies [0].Selection == null)
                            {
                                theRowId = AreaDescription.TopRow;
                            }

                            if (theRowId != null)
                            {
                                grid.Bodies [0].CreateSelection (new string [] {theKeyColumn}, new object [] {theRowId} );
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passes every new base handle to the grid adapter's Parent. A value set before any adapter
    /// exists only changes the field.
    /// </summary>
    public virtual HmiObjectHandle BaseHandle
    {
        get => baseHandle;
        set
        {
            baseHandle = value;

            if (gridAdapter != null)
            {
                gridAdapter.Parent = value;
            }
        }
    }

    #endregion

    #region IView methods, properties

    /// <summary>
    /// The view never refuses to close, and Close always reports success.
    /// </summary>
    bool Framework.Resources.IView.CanClose ()
    {
        return true;
    }

    bool Framework.Resources.IView.Close ()
    {
        return true;
    }

    public Control Control => this;

    ISnapIn Framework.Resources.IView.SnapIn => snapIn;

    /// <summary>
    /// The view acts as its own service provider, so IView callers get the services of the private
    /// container first.
    /// </summary>
    System.IServiceProvider Framework.Resources.IView.ServiceProvider => this;

    #endregion

    #region IServiceProvider methods

    /// <summary>
    /// Asks the private container first, and falls back to the form's own GetService when that
    /// container is missing or does not hold the service. It hides Component.GetService rather than
    /// overriding it, so code that calls GetService through the base type gets the base
    /// implementation.
    /// </summary>
    public new object GetService (Type serviceType)
    {
        object service = null;

        if (serviceContainer != null)
        {
            service = serviceContainer.GetService (serviceType);

            if (service != null)
            {
                return service;
            }
        }

        return base.GetService (serviceType);
    }

    #endregion

    #region ICommandTarget methods

    /// <summary>
    /// Offers the command to the grid adapter first and passes it to the snap-in only when the
    /// adapter did not handle it. The result is false when neither handles the command.
    /// </summary>
    public virtual bool OnCommand (object sender, CommandArgs commandArgs)
    {
        bool isCommandHandled = false;

        if (gridAdapter is ICommandTarget gridAdapterCommandTarget)
        {
            isCommandHandled = gridAdapterCommandTarget.OnCommand (sender, commandArgs);
        }

        if (!isCommandHandled)
        {
            if (snapIn is ICommandTarget snapInCommandTarget)
            {
                isCommandHandled = snapInCommandTarget.OnCommand (sender, commandArgs);
            }
        }

        return isCommandHandled;
    }

    /// <summary>
    /// Returns the bound property name of each visible column of the first body, in column order.
    /// It walks the same column list as GetColumnIdentifiers, so the two arrays line up by index.
    /// Without a find-and-replace grid, or when the grid's data is not HmiObjectViewData, it
    /// returns null.
    /// </summary>
    public virtual string [] GetPropertyNames ()
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return null;
        }

        ArrayList PropertyNames = new ArrayList ();
        HmiObjectViewData objData = GridForFindReplace.Bodies [0].GridData as HmiObjectViewData;

        if (objData != null)
        {
            IColumnAccess columns = GridForFindReplace.Bodies [0].Columns;
            int count = GridForFindReplace.Bodies [0].Columns.Count;
            IEnumerator	temp = columns.GetEnumerator ();

            temp.Reset ();

            while (temp.MoveNext () )
            {
                Column col = (Column)temp.Current;

                if (col.Visible)
                {
                    // Each visible column's identifier is looked up in the data's column table,
                    // and the entry is expected to be an HmiObjectColumn.
                    string PropertyName = ((HmiObjectColumn)objData.Columns [col.Identifier]).PropertyName;
                    PropertyNames.Add (PropertyName);
                }
            }

            string [] names = new string [PropertyNames.Count];
            PropertyNames.CopyTo (names, 0);
            return names;
        }

        return null;
    }

    #region IFindReplaceGrid methods, properties

    /// <summary>
    /// Subclasses can point find and replace at another grid. The change handlers in this class
    /// only raise DataChanged while this still returns the main grid.
    /// </summary>
    protected virtual IGrid GridForFindReplace => grid;

    public object [] GetKeyValues ()
    {
        return null;
    }

    /// <summary>
    /// Returns row identifiers in pages of at most OneSection rows, going forward from currentIndex
    /// or backward and ending at it. Forward example: with 250 rows and currentIndex 200, rows 200
    /// to 249 are returned with size Min(100, 50) = 50. Backward example: currentIndex 30 gives
    /// rows 0 to 30 with size Min(100, 31) = 31, in ascending order because each row is inserted at
    /// the front. The forward direction returns null at or past the end, or for -1.
    /// </summary>
    public virtual object [] GetSearchObjects (int currentIndex, bool next)
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return null;
        }

        IViewData gridData = GridForFindReplace.Bodies [0].GridData;
        ArrayList SearchObjList = new ();

        if (gridData != null)
        {
            int total = gridData.GetRowCount ();

            if (next)
            {
                if (currentIndex >= total  || currentIndex == -1)
                {
                    return null;
                }

                for (int i = currentIndex; i < gridData.GetRowCount () && i < currentIndex + OneSection; i++)
                {
                    SearchObjList.Add (gridData.RowFromIndex (i));
                }

                int size = Math.Min (OneSection, total - currentIndex);
                object [] result = new object [size];
                SearchObjList.CopyTo (0, result, 0, size);
                return result;
            }

            else
            {
                // A negative start searches backward from the last row. With no rows, the start
                // becomes -1, the loop adds nothing and an empty array is returned.
                if (currentIndex < 0)
                {
                    currentIndex = total - 1;
                }

                for (int i = currentIndex; i >= 0 && i > currentIndex - OneSection; i--)
                {
                    SearchObjList.Insert (0, gridData.RowFromIndex (i));
                }

                int size = Math.Min (OneSection, currentIndex + 1);
                object [] result = new object [size];
                SearchObjList.CopyTo (0, result, 0, size);
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Refills visibleColumnIds, the shared list that turns the property index of a search position
    /// into a column id. SearchStartPosition, HighLightString, ReplaceString, ReplaceList and
    /// CanReplace all read it, so they rely on this method having run on the current columns.
    /// </summary>
    public virtual string [] GetColumnIdentifiers ()
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return null;
        }

        visibleColumnIds.Clear ();

        foreach (Column col in GridForFindReplace.Bodies [0].Columns)
        {
            if (col.Visible)
            {
                visibleColumnIds.Add (col.Identifier);
            }
        }

        string [] names = new string [visibleColumnIds.Count];
        visibleColumnIds.CopyTo (names, 0);
        return names;
    }

    /// <summary>
    /// Row count of the first body's data, or 0 when there is no grid or no data.
    /// </summary>
    public virtual int TotalObjectCount
    {
        get
        {
            if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
            {
                return 0;
            }

            IViewData gridData = GridForFindReplace.Bodies [0].GridData;

            if (gridData != null)
            {
                return gridData.GetRowCount ();
            }

            return 0;
        }
    }

    /// <summary>
    /// Turns the remembered cell ids into indices: the row index from the data, and the column
    /// index within the visible columns, which GetColumnIdentifiers refreshes first. A column id
    /// that is no longer visible gives -1. Without remembered ids, the last stored indices are
    /// returned unchanged, together with the stored string offset.
    /// </summary>
    public virtual SearchPosition SearchStartPosition
    {
        get
        {
            if (currentRowId != null)
            {
                // a cell is selected. start from this cell
                currentRowIndex = GridForFindReplace.Bodies [0].GridData.IndexFromRow (currentRowId);
            }

            if (currentColumnId != null)
            {
                GetColumnIdentifiers ();
                currentColumnIndex = visibleColumnIds.IndexOf (currentColumnId);
            }

            return new SearchPosition (currentRowIndex, currentColumnIndex, currentStartPos);
        }
    }

    /// <summary>
    /// Reads the cell at the given column and row of the first body and renders it as text with the
    /// property's type converter, using a UITypeAdapter as the conversion context. A null row, an
    /// empty column id or a missing area or cell gives an empty string.
    /// </summary>
    public virtual string ReadCellDataToString (string columnIdentifier, object rowIdentifier)
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return string.Empty;
        }

        if (rowIdentifier != null && !string.IsNullOrEmpty (columnIdentifier))
        {
            IAreaData aData = GridForFindReplace.Bodies [0].GridData.RetrieveAreaData (new AreaDescription (new string [] {columnIdentifier},
                                                                                                            new object [] {rowIdentifier}) );

            if (aData != null)
            {
                object row = ( (object [])aData.ContainedArea.RowIdentifiers ) [0];
                string theColumnID = aData.ContainedArea.ColumnIdentifiers [0];

                if (row != null && theColumnID != null && theColumnID.Length > 0)
                {
                    CellDescription cell = aData [theColumnID, row];

                    if (cell != null)
                    {
                        TypeConverter typeConverter = RetrieveTypeConverter (cell.Content.ReferringObject, cell.Content.MemberName);
                        ITypeDescriptorContext typeContext = new UITypeAdapter.UITypeAdapter (null, context, cell.Content.ReferringObject, cell.Content.MemberName);
                        return ReadCellDataToString (typeConverter, cell, typeContext);
                    }
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the converter of the named property, or null when the property does not exist or the
    /// lookup failed. A null object, for example, makes TypeDescriptor throw an
    /// ArgumentNullException, which is logged, and null is returned.
    /// </summary>
    protected TypeConverter RetrieveTypeConverter (object referringObject, string propName)
    {
        TypeConverter converter = null;
        PropertyDescriptor propertyDescriptor = null;

        try
        {
            propertyDescriptor = TypeDescriptor.GetProperties (referringObject) [propName];
        }

        catch (OutOfMemoryException)
        {
            throw;
        }

        catch (StackOverflowException)
        {
            throw;
        }

        catch (SystemException e)
        {
            ErrorService.AddMessageToLogFile (this, e);
        }

        if (propertyDescriptor != null)
        {
            converter = propertyDescriptor.Converter;
        }

        return converter;
    }

    /// <summary>
    /// Turns the cell's current value into text, through ConvertToString in the given context when
    /// a converter exists and through ToString otherwise. A NotSupportedException from the
    /// conversion is logged and yields an empty string. Without a converter, a null value also
    /// yields an empty string.
    /// </summary>
    protected string ReadCellDataToString (TypeConverter typeConverter, CellDescription description, ITypeDescriptorContext typeContext)
    {
        string readString = string.Empty;

        if (description != null && description.Content != null)
        {
            try
            {
                // without a type converter the attribute's own string form is used
                if (typeConverter == null)
                {
                    if (description.Content.ReadAttribute () != null)
                    {
                        readString = description.Content.ReadAttribute ().ToString ();
                    }
                }

                else
                {
                    readString = typeConverter.ConvertToString (typeContext, description.Content.ReadAttribute () );
                }
            }

            catch (NotSupportedException e)
            {
                ErrorService.AddMessageToLogFile (this, e);
                readString = string.Empty;
            }
        }

        return readString;
    }

    /// <summary>
    /// DataChanged is raised after changes to rows, columns or sorting and after a clicked cell is
    /// handled. StringSet carries the text of a cell that was clicked with the left button.
    /// </summary>
    public event EventHandler DataChanged;
    public event StringSetEventHandler StringSet;

    /// <summary>
    /// Stores the position as the current search position, then selects the matched cell after
    /// expanding its ancestor rows. With negative indices, or a property index beyond the visible
    /// columns, the position is stored but the selection stays as it is.
    /// </summary>
    public virtual void HighLightString (SearchPosition position, int length)
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return;
        }

        currentRowIndex = position.CurrentObjectIndex;
        currentColumnIndex = position.CurrentPropertyIndex;
        currentStartPos = position.CurrentStringPosition;

        if (currentRowIndex < 0 || currentColumnIndex < 0)
        {
            return;
        }

        // RowFromIndex turns the index back into the row identifier that the selection and the
        // expansion use.
        currentRowId = GridForFindReplace.Bodies [0].GridData.RowFromIndex (currentRowIndex);

        if (currentColumnIndex < visibleColumnIds.Count)
        {
            currentColumnId = (string)visibleColumnIds [currentColumnIndex];
        }

        else
        {
            return;
        }

        ExpandAllParents (currentRowId);
        GridForFindReplace.Bodies [0].CreateSelection (new string [] {currentColumnId}, new object [] {currentRowId} );
    }

    /// <summary>
    /// Walks up from currentRowId collecting each ancestor, then expands them from the root
    /// downward, so every level is open before its child is expanded. For example, row C under B
    /// under A gives the list [B, A], which is expanded as A, then B. The vertical rebuild that
    /// keeps the selection runs only when at least one ancestor was expanded.
    /// </summary>
    private void ExpandAllParents (object rowId)
    {
        ArrayList parentRows = new ();
        object parent = GridForFindReplace.Bodies [0].GridData.GetParent (currentRowId);

        while (parent != null)
        { // this is the row we want to expand
            parentRows.Add (parent);
            parent = GridForFindReplace.Bodies [0].GridData.GetParent (parent); // go up the tree
        }

        for (int i = parentRows.Count - 1; i >= 0; i--) // make the row from root to leaf
        {
            Object objectId = parentRows [i];
            GridForFindReplace.Bodies [0].ExpandRow (objectId);
        }

        if (parentRows.Count>0)
        {
            GridForFindReplace.Bodies [0].Rebuild (RebuildModes.Vertically | RebuildModes.KeepSelection);
        }
    }

    /// <summary>
    /// Stores the position, maps its property index to a visible column id and hands the row, the
    /// column and the string offset to DoReplace. currentRowId and currentColumnId are set
    /// beforehand because DoReplace addresses the cell through them. An index beyond the visible
    /// columns gives false.
    /// </summary>
    public virtual bool ReplaceString (SearchPosition position, int length, string newString)
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return false;
        }

        currentRowIndex = position.CurrentObjectIndex;
        currentColumnIndex = position.CurrentPropertyIndex;
        currentStartPos = position.CurrentStringPosition;

        object row = GridForFindReplace.Bodies [0].GridData.RowFromIndex (position.CurrentObjectIndex);
        this.currentRowId = row;

        if (currentColumnIndex < visibleColumnIds.Count)
        {
            currentColumnId = (string)visibleColumnIds [currentColumnIndex];
        }

        else
        {
            return false;
        }

        return DoReplace (row, currentColumnId, position.CurrentStringPosition, length, newString);
    }

    /// <summary>
    /// Applies a batch of replacements, in which each ReplaceInfo names a row, a position and the
    /// new text, and returns one bool per entry in input order. Unlike ReplaceString, it leaves the
    /// current search position fields untouched.
    /// </summary>
    public virtual IList ReplaceList (IList list)
    {
        ArrayList searchResult = new ();

        if (GridForFindReplace == null || GridForFindReplace.Bodies[0] == null)
        {
            return searchResult;
        }

        foreach (ReplaceInfo info in list)
        {
            bool replaced = false;
            object row = info.Obj;
            string theColumnID = string.Empty;

            // An index beyond the visible columns leaves the column id empty, and the next check
            // turns that entry into false.
            if (info.Position.CurrentPropertyIndex < visibleColumnIds.Count)
            {
                theColumnID = (string)visibleColumnIds [info.Position.CurrentPropertyIndex];
            }

            if (row == null || theColumnID == string.Empty)
            {
                searchResult.Add (false);
                continue;
            }

            IAreaData aData = GridForFindReplace.Bodies [0].GridData.RetrieveAreaData (new AreaDescription (new string [] {theColumnID},
                                                                                                            new object [] {row}) );

            if (aData != null)
            {
                CellDescription cell = aData [theColumnID, row];

                if (cell != null)
                {
                    TypeConverter typeConverter = RetrieveTypeConverter (cell.Content.ReferringObject, cell.Content.MemberName);

                    if (typeConverter != null)
                    {
                        ITypeDescriptorContext typeContext = null;

                        if (!string.IsNullOrEmpty (cell.Content.MemberName))
                        {
                            typeContext = new UITypeAdapter.UITypeAdapter (null, context, cell.Content.ReferringObject, cell.Content.MemberName);
                        }

                        // The new text is the old text with info.Length characters at startIndex
                        // replaced. For example, old "Motor_1", start 0, length 5 and new "Pump"
                        // give "" + "Pump" + "_1" = "Pump_1". A match that runs to the end adds no
                        // tail, because the remaining length is 0.
                        int startIndex = info.Position.CurrentStringPosition;
                        string oldString = ReadCellDataToString (typeConverter, cell, typeContext);
                        string newString = string.Empty;

                        if (startIndex > 0)
                        {
                            newString = oldString.Substring (0, startIndex);
                        }

                        newString += info.NewString;

                        if (oldString.Length - startIndex - info.Length > 0)
                        {
                            newString += oldString.Substring (startIndex + info.Length, oldString.Length - startIndex - info.Length);
                        }

                        // The spliced text is converted back with the same converter and written
                        // to the cell. A converter that cannot read strings leaves the entry
                        // false, and any exception other than out-of-memory or stack overflow is
                        // logged and counts as not replaced.
                        if (typeConverter.CanConvertFrom (typeof (string) ) )
                        {
                            try
                            {
                                object value = typeConverter.ConvertFromString (typeContext, newString);
                                cell.Content.WriteAttribute (value);
                                replaced = true;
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
                                ErrorService.AddMessageToLogFile (this, e);
                                replaced = false;
                            }
                        }
                    }
                }

            }

            // One result is added per entry, so the result list lines up with the input list.
            searchResult.Add (replaced);
        }

        return searchResult;
    }

    /// <summary>
    /// Performs the same splice and write-back as ReplaceList for a single cell and returns true
    /// only when the converted value was written. The area is fetched for obj and columnId, while
    /// the cell inside it is addressed by currentColumnId and currentRowId. ReplaceString sets
    /// those two fields to the same cell just before the call.
    /// </summary>
    protected virtual bool DoReplace (object obj, string columnId, int startStrIndex, int length, string newString)
    {
        if (GridForFindReplace == null || GridForFindReplace.Bodies.Count <= 0)
        {
            return false;
        }

        if (obj == null || columnId == string.Empty)
        {
            return false;
        }

        IAreaData aData = GridForFindReplace.Bodies [0].GridData.RetrieveAreaData (new AreaDescription (new string[] {columnId},
                                                                                                        new object[] {obj}) );

        if (aData != null)
        {
            CellDescription cell = aData [currentColumnId, currentRowId];

            if (cell != null)
            {
                TypeConverter typeConverter = RetrieveTypeConverter (cell.Content.ReferringObject, cell.Content.MemberName);

                if (typeConverter != null)
                {
                    ITypeDescriptorContext typeContext = null;

                    if (!string.IsNullOrEmpty (cell.Content.MemberName))
                    {
                        typeContext = new UITypeAdapter.UITypeAdapter (null, context, cell.Content.ReferringObject, cell.Content.MemberName);
                    }

                    string oldString = ReadCellDataToString (typeConverter, cell, typeContext);
                    string newString2 = string.Empty;

                    if (startStrIndex > 0)
                    {
                        newString2 = oldString.Substring (0, startStrIndex);
                    }

                    newString2 += newString;

                    if (oldString.Length - startStrIndex - length > 0)
                    {
                        newString2 += oldString.Substring (startStrIndex + length, oldString.Length - startStrIndex - length);
                    }

                    if (typeConverter.CanConvertFrom (typeof (string) ) )
                    {
                        try
                        {
                            object value = typeConverter.ConvertFromString (typeContext, newString2);
                            cell.Content.WriteAttribute (value);
                            return true;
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
                            ErrorService.AddMessageToLogFile (this, e);
                            return false;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Decides whether a cell can take a text replacement. It returns false for read-only cells,
    /// for converters that cannot read strings and for enum values. It returns true for a null
    /// object, when there is no find-and-replace grid, and when no area, cell, converter or
    /// property is found. It also overwrites currentColumnId with the column being checked.
    /// </summary>
    public virtual bool CanReplace (object obj, int propertyIndex)
    {
        if (obj == null)
        {
            return true;
        }

        if (GridForFindReplace != null && GridForFindReplace.Bodies.Count > 0)
        {
            if (propertyIndex < 0 || propertyIndex >= visibleColumnIds.Count)
            {
                return false;
            }

            // The check above compares against visibleColumnIds, which GetColumnIdentifiers fills
            // only with visible columns, and the lookup uses the same list.
            currentColumnId = (string)visibleColumnIds [propertyIndex];
            IAreaData aData = GridForFindReplace.Bodies [0].GridData.RetrieveAreaData (new AreaDescription (new string [] {currentColumnId},
                                                                                                            new object [] {obj}) );

            if (aData != null)
            {
                CellDescription cell = aData [currentColumnId, obj];

                if (cell != null)
                {
                    if ((cell.CellRestriction & CellDescription.CellRestrictions.ReadOnly) != 0)
                    {
                        return false;
                    }

                    TypeConverter typeConverter = RetrieveTypeConverter (cell.Content.ReferringObject, cell.Content.MemberName);

                    if (typeConverter != null)
                    {
                        if (!typeConverter.CanConvertFrom (typeof (string) ) )
                        {
                            return false;
                        }

                        object val = null;
                        PropertyDescriptor desc = null;

                        try
                        {
                            desc = TypeDescriptor.GetProperties (cell.Content.ReferringObject) [cell.Content.MemberName];
                        }

                        catch (OutOfMemoryException)
                        {
                            throw;
                        }

                        catch (StackOverflowException)
                        {
                            throw;
                        }

                        catch (SystemException e)
                        {
                            ErrorService.AddMessageToLogFile (this, e);
                        }

                        if (desc != null)
                        {
                            val = desc.GetValue (cell.Content.ReferringObject);

                            // The check uses the runtime type of the current value, so a null
                            // value passes.
                            if (val != null && val.GetType().IsEnum)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Left-button releases on the main grid's first body are hit-tested to the cell under the
    /// pointer and passed to CellClicked. Other buttons, and find-and-replace grids other than the
    /// main grid, are ignored. System exceptions from the hit test or from the click handling are
    /// logged so they do not escape the mouse event.
    /// </summary>
    private void MouseUpEventHandler (object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
        {
            return;
        }

        if (grid == GridForFindReplace)
        {
            if (GridForFindReplace != null && GridForFindReplace.Bodies.Count > 0)
            {
                try
                {
                    Cell currentCell = GridForFindReplace.Bodies [0].HitTest (new Point (e.X, e.Y));
                    CellClicked (currentCell);
                }

                catch (OutOfMemoryException)
                {
                    throw;
                }

                catch (StackOverflowException)
                {
                    throw;
                }

                catch (SystemException exc)
                {
                    ErrorService.AddMessageToLogFile (this, exc);
                }
            }
        }
    }

    /// <summary>
    /// Remembers the clicked cell as the current search cell, then raises StringSet with its text,
    /// followed by DataChanged. The text starts as the value's ToString and is replaced by the
    /// converter's string. For text objects, formatted content is reduced to its first plain-text
    /// run. Cells without a referring object or member name are ignored.
    /// </summary>
    protected virtual void CellClicked (Cell currentCell)
    {
        if (currentCell != null && currentCell.CellData.Content.ReferringObject != null && currentCell.CellData.Content.MemberName != string.Empty)
        {
            currentRowId = currentCell.AssociatedRow.Identifier;
			currentColumnId = currentCell.AssociatedColumn.Identifier;

            if (StringSet != null)
            {
                PropertyDescriptor property = null;
                object referringObject = currentCell.CellData.Content.ReferringObject;
                string theMemberName = currentCell.CellData.Content.MemberName;
                object theValue = null;

                try
                {
                    property = TypeDescriptor.GetProperties (referringObject) [theMemberName];
                }

                catch (OutOfMemoryException)
                {
                    throw;
                }

                catch (StackOverflowException)
                {
                    throw;
                }

                catch (SystemException e)
                {
                    ErrorService.AddMessageToLogFile (this, e);
                }

                if (property != null)
                {
                    theValue = property.GetValue (referringObject);
                }

                string readString = string.Empty;

                if (theValue != null)
                {
                    readString = theValue.ToString ();
                }

				TypeConverter typeConverter = RetrieveTypeConverter (currentCell.CellData.Content.ReferringObject, currentCell.CellData.Content.MemberName);

                if (typeConverter != null)
                {
                    ITypeDescriptorContext typeContext = new UITypeAdapter.UITypeAdapter (null, context, currentCell.CellData.Content.ReferringObject, currentCell.CellData.Content.MemberName);
                    readString = ReadCellDataToString (typeConverter, currentCell.CellData, typeContext);

                    // A value that the converter can turn into a handle of a text object is shown
                    // as that text object's content rather than as the handle's string.
                    if (theValue != null && typeConverter.CanConvertTo (typeof (HmiObjectHandle) ) )
                    {
                        if (typeConverter.ConvertTo (theValue, typeof (HmiObjectHandle) ) is HmiObjectHandle objHnd)
                        {
                            if (objHnd.HmiType == TypeResolver.TextObject)
                            {
                                if (objHnd.GetHmiObject (context) is IBaseText baseText)
                                {
                                    if (baseText.IsFormattedText)
                                    {
                                        string fmtText = baseText.Text;
                                        ArrayList texts = GetListOfPlainText (fmtText);

                                        if (texts.Count > 0)
                                        {
                                            readString = texts [0] as string;
                                        }
                                    }

                                    else
                                    {
                                        readString = baseText.Text;
                                    }
                                }
                            }
                        }
                    }

                    // find replace might set text object of a property
                    else if (referringObject.GetType() == TypeResolver.TextObject && theMemberName != "ReferenceHost")
                    {
                        if (referringObject is IBaseText objText && objText.IsFormattedText)
                        {
                            string fmtText = readString;
                            ArrayList texts = GetListOfPlainText (fmtText);

                            if (texts.Count > 0)
                            {
                                readString = texts [0] as string;
                            }
                        }
                    }
                }

                StringSet (this, new StringSetEventArgs (readString) );
            }

            if (DataChanged != null)
            {
                DataChanged (this, new EventArgs () );
            }
        }
    }

    /// <summary>
    /// Splits formatted text into runs of plain text. Consecutive fragments of exactly type
    /// TextFragment are joined, and a fragment of any derived type ends the current run. For
    /// example, plain "Speed ", then a derived fragment, then plain "rpm" gives ["Speed ", "rpm"].
    /// Input that the XML reader rejects is returned whole as a single entry, and empty runs are
    /// never added.
    /// </summary>
    protected ArrayList GetListOfPlainText (string fmtText)
    {
        ArrayList texts = new ();
        string text = string.Empty;
        FormattedTextXmlReader reader = new (fmtText);

        IList textFrag = null;

        try
        {
            textFrag = reader.ReadFormattedTextXml ();
        }

        catch (OutOfMemoryException)
        {
            throw;
        }

        catch (StackOverflowException)
        {
            throw;
        }

        catch
        {
            // formated text read faild. the fmttext is plain text
            texts.Add (fmtText);

            return texts;
        }

        if (textFrag != null)
        {
            for (int i = 0; i < textFrag.Count; i++)
            {
                TextFragment fragment = (TextFragment)textFrag [i];

                if (fragment.GetType () == typeof (TextFragment) )
                {
                    text += fragment.Text;
                }

                else if (text.Length != 0)
                {
                    texts.Add (text);
                    text = string.Empty;
                }
            }
        }

        if (text.Length != 0)
        {
            texts.Add (text);
            text = string.Empty;
        }

        return texts;
    }

    /// <summary>
    /// Records the cell as the current search cell. The row index comes from the data and the
    /// column index from the body's column list, and no event is raised.
    /// </summary>
    protected void CellSelected (Cell currentCell)
    {
        if (currentCell != null && currentCell.CellData.Content.ReferringObject != null && currentCell.CellData.Content.MemberName != string.Empty)
        {
            currentRowIndex = GridForFindReplace.Bodies [0].GridData.IndexFromRow (currentCell.AssociatedRow.Identifier);
            currentColumnIndex = GridForFindReplace.Bodies [0].Columns.IndexOf (currentCell.AssociatedColumn);
            currentRowId = currentCell.AssociatedRow.Identifier;
			currentColumnId = currentCell.AssociatedColumn.Identifier;
        }
    }

    /// <summary>
    /// A horizontal rebuild raises DataChanged only when the number of visible columns no longer
    /// matches visibleColumnIds, that is, when columns were shown or hidden since
    /// GetColumnIdentifiers last ran.
    /// </summary>
    private void OnGridHorizontallyRebuilt (object sender, EventArgs e)
    {
        if (grid == GridForFindReplace && GridForFindReplace != null
        && grid.Bodies.Count > 0 && visibleColumnIds.Count != grid.Bodies [0].VisibleColumns.Count)
        {
            FireDataChangedEvent ();
        }
    }

    protected void FireDataChangedEvent ()
    {
        if (DataChanged != null)
        {
            DataChanged (this, new EventArgs () );
        }
    }

    /// <summary>
    /// Unlike the other event raisers here, the caller chooses the sender.
    /// </summary>
    protected void FireStringSetEvent (object sender, string str)
    {
        if (StringSet != null)
        {
            StringSet (sender, new StringSetEventArgs (str) );
        }
    }

    /// <summary>
    /// Saves the member selector's Sorter in oldSorter, clears SorterString and raises DataChanged.
    /// RestartAutoSorting writes the saved value back, so the calls are meant to be paired in this
    /// order. Grids whose data is not HmiObjectViewData are left alone.
    /// </summary>
    public virtual void StopAutoSorting ()
    {
        if (GridForFindReplace != null && GridForFindReplace.Bodies.Count > 0)
        {
            HmiObjectViewData objData = GridForFindReplace.Bodies [0].GridData as HmiObjectViewData;

            if (objData != null)
            {
                IHmiObjectCollection objects = objData.Collection;
                oldSorter = objects.MemberSelector.Sorter;
                objects.MemberSelector.SorterString = null;

                if (DataChanged != null)
                {
                    DataChanged (this, new EventArgs () );
                }
            }
        }
    }

    /// <summary>
    /// Writes the saved sorter back and rebuilds the first body before raising DataChanged.
    /// </summary>
    public virtual void RestartAutoSorting ()
    {
        if (GridForFindReplace != null && GridForFindReplace.Bodies.Count > 0)
        {
            HmiObjectViewData objData = GridForFindReplace.Bodies [0].GridData as HmiObjectViewData;

            if (objData != null)
            {
                objData.Collection.MemberSelector.SorterString = oldSorter;
                GridForFindReplace.Bodies [0].Rebuild ();

                if (DataChanged != null)
                {
                    DataChanged (this, new EventArgs () );
                }
            }
        }
    }

    public virtual HmiObjectHandle RootObject
    {
        get { return BaseHandle; }
    }

    public virtual HmiObjectHandle [] DisplayedObjects
    {
        get { return null; }
    }

    /// <summary>
    /// Always a one-element array holding selectedHandle, even when that handle is empty.
    /// </summary>
    public virtual HmiObjectHandle [] SelectedObjects
    {
        get { return new HmiObjectHandle[] {selectedHandle}; }
    }
    #endregion

    #endregion
    /// <summary>
    /// Resolves the base handle in this view's context. Anything that is not an HmiObject,
    /// including a handle that does not resolve, yields Undefined.
    /// </summary>
    public DeviceGeneration DeviceGeneration
    {
        get
        {
            var handle = BaseHandle;
            var hmiObjekt = handle.GetHmiObject (context) as HmiObject;
            if (hmiObjekt != null)
            {
                return hmiObjekt.DeviceGeneration;
            }
            else
            {
                return DeviceGeneration.Undefined;
            }
        }
    }

    #region  member variables

    /// <summary>
    /// Set by DoInitialize and cleared last in Dispose; handle resolution, resource lookup and
    /// service lookups all go through it.
    /// </summary>
    protected IContext context;
    protected IManagerHost managerHost;
    protected HmiObjectHandle selectedHandle;
    protected HmiObjectHandle baseHandle;
    /// <summary>
    /// Cached by HookEvents and cleared by UnHookEvents; GetViewName and OnCultureChanged read it.
    /// </summary>
    protected IHmiObject baseHmiObject;
    protected Type hmiType;
    protected IHmiObjects baseManager;
    protected ISnapIn snapIn;
    protected LocalSelectionService localSelectionService;
    protected IEventManager eventManager;
    protected IHmiObjectCollectionEvents hmiObjectCollectionEvents;
    protected bool isDisposed;
    /// <summary>
    /// Must be true before DoInitialize runs for the headline control to be created.
    /// </summary>
    protected bool showHeadline;
    protected SnapInBackground viewHeadline;
    protected System.Resources.ResourceManager viewResourceManager;
    /// <summary>
    /// Private container that GetService asks first; Dispose removes its entries one by one before
    /// dropping it.
    /// </summary>
    protected ServiceContainer serviceContainer;
    private IUndoContext undoContext;
    private IGlobalFocusService globalFocusService;
    private ITransactionHost transactionHost;
    /// <summary>
    /// Main grid; only its first body, first row header and first column header take part in event
    /// wiring and selection refresh.
    /// </summary>
    protected IGrid grid;
    protected UtahGridAdapter gridAdapter;
    private IGlobalSelectionService globalSelectionService;
    /// <summary>
    /// True when the undo context came from the caller's container, which keeps Dispose from
    /// disposing it.
    /// </summary>
    private bool externalServices;
    /// <summary>
    /// Grid that reported the latest selection; RefreshSelection compares it with the first body
    /// and the first row header.
    /// </summary>
    protected IGrid lastSelectedGrid;
    protected DeviceTypeChangeEventHandler deviceTypeChangeEventHandler;
    #endregion
    #region IFindReplaceGrid Member

    /// <summary>
    /// Current find-and-replace position: the row index in the data, the index into
    /// visibleColumnIds and the character offset within the cell text.
    /// </summary>
    protected int currentRowIndex;
    protected int currentColumnIndex;
    protected int currentStartPos;
    /// <summary>
    /// Identifiers of the current cell, kept alongside the indices so that SearchStartPosition can
    /// recompute the indices after rows or columns move.
    /// </summary>
    protected object currentRowId;
    protected string currentColumnId = string.Empty;
    /// <summary>
    /// Page size used by GetSearchObjects in both directions.
    /// </summary>
    private const int OneSection = 100;
    /// <summary>
    /// Visible column ids of the first body, refilled by GetColumnIdentifiers and indexed by search
    /// positions.
    /// </summary>
    protected ArrayList visibleColumnIds = new ();
    /// <summary>
    /// Sorter saved by StopAutoSorting and restored by RestartAutoSorting.
    /// </summary>
    private string oldSorter = string.Empty;
    #endregion

    protected ITransactionHost TransactionHost => transactionHost;
    /// <summary>
    /// Fetched from the context on first use and cached until UnHookEvents clears it; it stays null
    /// while no context is set.
    /// </summary>
    protected IGlobalSelectionService GlobalSelectionService
    {
        get
        {
            if (globalSelectionService == null && context != null)
            {
                globalSelectionService = context.GetService (typeof (IGlobalSelectionService) ) as IGlobalSelectionService;
            }

            return globalSelectionService;
        }
    }
}
