namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Resources;
  using System.Windows.Forms;

  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.CommonServices.SettingsService;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.DomainServices.Persistence;
  using Siemens.Automation.FrameApplication;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.OnlineHelp;
  using Siemens.Automation.UI.Controls;
  using Siemens.Automation.UI.Controls.Grid;

  using Siemens.Automation.Utilities;

  using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.DomainGridHelper;
  using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.CommandProcessing.Commands;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Services.Dialogs;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Services.Dialogs.Commom;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
  using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

  /// <summary>
  /// MVC-style controller handling all DX address map related operations.
  /// It may be created in the CBuilder and passed to the UI instance afterwards.
  /// The <see cref="IPnDxAddressMapController.Dispose()"/> member will be called
  /// in any case only by the UI instance. Closing of the corresponding grid is
  /// managed solely within the client instance.
  /// </summary>
  internal partial class PnDxAddressMapController : IDisposable, IPnDxAddressMapController, IEnvironmentalReadOnlyStatePropagator
  {
    // the name of the DX address mapping attribute
    private const string m_AddressMappingIdentifier = "DxTable";

    // the accessible name (of the DX address mapping group box control)
    private const string m_AddressMappingAccessibleName = "DxTable";

    // online service key
    private const string m_OnlineServiceId = "Siemens.Automation.DomainServices.OnlineService";

    // this 'constant' specifies the number of visible rows within the address table grid
    private const int m_VisibleRows = 8;

    // an address mapping grid instance
    private Grid m_Grid;

    // the current column header definitions
    private IDictionary<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> m_ColumnHeaders;

    // the addressmap grid's data (as returned from the client callback)
    private IPnDxAddressMapViewData m_ViewData;

    // the configuration object used calling the client callbacks
    private IConfigBase m_ConfigObject;

    // an image provider
    private IImageProvider m_ImageProvider;

    // an instance for tip info handling
    private ITipInfoProvider m_TipInfoProvider;

    // standard commandprocessing members
    private ICommandRouter m_CommandRouter;
    private ICommandTarget m_CommandTarget;

    // the PnDxAddressMappingFactory 
    private PnDxAddressMappingFactory m_AddressMappingFactory;

    private bool m_IsControlInitialised;

    // client callbacks needed for the domgrid interface implementation
    private FillViewDataCallback m_FillViewDataCallback;
    private AddNewAddressMapItemCallback m_AddNewAddressMapItemClientCallback;
    private RemoveAddressMapItemsCallback m_RemoveAddressMapItemsClientCallback;
    private GetNextAvailableTransferAreaNameCallback m_GetNextAvailableTransferAreaNameCallback;

    // working context
    private IWorkingContext m_WorkingContext;

    // SettingsService
    private ISettingsService m_settingsService;

    // online service
    private IOnlineService m_OnlineService;

    /// <summary>
    /// Initializes a new instance of the <see cref="PnDxAddressMapController"/> class.
    /// This is the only public constructor available in order to get new instances
    /// from this class.
    /// </summary>
    /// <param name="configObject">
    /// The configuration instance belonging to this <see cref="PnDxAddressMapController"/> instance.
    /// </param>
    /// <param name="columns">
    /// The initialised column setups.
    /// </param>
    /// <param name="fillViewDataCallback">
    /// View data supplier.
    /// </param>
    /// <param name="addNewAddressMapItemCallback">
    /// "Createor" for address mapping items data.
    /// </param>
    /// <param name="removeAddressMapItemCallback">
    /// "Destructor" for address mapping items data.
    /// </param>
    /// <param name="getNextAvailableTransferAreaNameCallback">
    /// Supplier of transfer area names.
    /// </param>
    /// <param name="addressMappingFactory">
    /// The factory for Dx address mapping items within the address mapping domain grid.
    /// </param>
    public PnDxAddressMapController(
      IConfigBase configObject, 
      IDictionary<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> columns, 
      FillViewDataCallback fillViewDataCallback, 
      AddNewAddressMapItemCallback addNewAddressMapItemCallback, 
      RemoveAddressMapItemsCallback removeAddressMapItemCallback,
      GetNextAvailableTransferAreaNameCallback getNextAvailableTransferAreaNameCallback,
      PnDxAddressMappingFactory addressMappingFactory)
    {
      #region Precondition checking
      // All constructor arguments are required. Each null argument is rejected before any field is
      // assigned.
      if (addressMappingFactory == null)
      {
        throw new ArgumentNullException("addressMappingFactory");
      }

      if (configObject == null)
      {
        throw new ArgumentNullException("configObject");
      }

      if (columns == null)
      {
        throw new ArgumentNullException("columns");
      }

      if (fillViewDataCallback == null)
      {
        throw new ArgumentNullException("fillViewDataCallback");
      }

      if (addNewAddressMapItemCallback == null)
      {
        throw new ArgumentNullException("addNewAddressMapItemCallback");
      }

      if (removeAddressMapItemCallback == null)
      {
        throw new ArgumentNullException("removeAddressMapItemCallback");
      }

      if (getNextAvailableTransferAreaNameCallback == null)
      {
        throw new ArgumentNullException("getNextAvailableTransferAreaNameCallback");
      }
      #endregion Precondition checking

      this.m_AddressMappingFactory = addressMappingFactory;

      // store the config object
      this.m_ConfigObject = configObject;

      // store the column headers
      this.m_ColumnHeaders = columns;

      // store the client callbacks
      this.m_FillViewDataCallback = fillViewDataCallback;
      this.m_AddNewAddressMapItemClientCallback = addNewAddressMapItemCallback;
      this.m_RemoveAddressMapItemsClientCallback = removeAddressMapItemCallback;
      this.m_GetNextAvailableTransferAreaNameCallback = getNextAvailableTransferAreaNameCallback;

      // get an instance of the address mapping view data class
      this.m_ViewData = new PnDxAddressMapViewData();

      // get an instance of the tip info provider
      this.m_TipInfoProvider = TipInfoProviderFactory.Create();

      // working context
      this.m_WorkingContext = configObject.HwcnBasicsFacade.WorkingContext;

      // online service
      this.m_OnlineService = this.m_WorkingContext.DlcManager.Load(m_OnlineServiceId) as IOnlineService;
    }

    /// <summary>
    /// Gets or sets <see cref="Grid"/>.
    /// </summary>
    private Grid Grid
    {
      get
      {
        return m_Grid;
      }

      set
      {
        m_Grid = value;
      }
    }

    /// <summary>
    /// Gets the settings service.
    /// </summary>
    public ISettingsService SettingsService
    {
      get
      {
        if (m_settingsService == null)
        {
          // The settings service is loaded on first use and cached for later calls.
          m_settingsService = (ISettingsService)m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService");
        }

        return m_settingsService;
      }
    }

    /// <summary>
    /// Gets <see cref="ViewData"/>.
    /// </summary>
    private PnDxAddressMapViewData ViewData
    {
      get
      {
        // initialize viewdata, if not already happened
        if (((PnDxAddressMapViewData)this.m_ViewData).GetColumnCount() == 0)
        {
          // add the columns
          ((PnDxAddressMapViewData)this.m_ViewData).AddColumn("_rowheadercolumn_", "RowCaption", null, 1);
          foreach (KeyValuePair<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> column in this.m_ColumnHeaders)
          {
            ItemHashtable valuesHashtable = null;
            if (column.Value.ComboBoxValues != null)
            {
              // Combo box columns use each value as both key and display text. A duplicate value
              // in ComboBoxValues would collide on Add.
              valuesHashtable = new ItemHashtable();
              foreach (string Value in column.Value.ComboBoxValues)
              {
                valuesHashtable.Add(Value, Value);
              }
            }
            ((PnDxAddressMapViewData)this.m_ViewData).AddColumn(column.Value.ColumnIdString, column.Value.ColumnIdString, valuesHashtable, 0);
          }
        }

        return this.m_ViewData as PnDxAddressMapViewData;
      }
    }

    /// <summary>
    /// Gets <see cref="GetIImageProvider"/>.
    /// </summary>
    public IImageProvider GetIImageProvider
    {
      get
      {
        // The image provider is loaded on first access and stays null when there is no working
        // context.
        if (m_ImageProvider == null)
        {
          IWorkingContext workingContext = m_ConfigObject.HwcnBasicsFacade.WorkingContext;

          if (workingContext != null)
          {
            m_ImageProvider = (IImageProvider)workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider.ImageProvider");
          }
        }

        return m_ImageProvider;
      }
    }

    #region IPnDxAddressMapController implementation
    /// <summary>
    /// Gets a value indicating whether one of the grid's child controls has focus.
    /// </summary>
    public bool IsActiveControl
    {
      get
      {
        // This requires the grid to have been created by OnInitializeControl.
        return (this.Grid.ActiveControl != null);
      }
    }

    /// <summary>
    /// Gets or sets a value inidicating whether the environment is read only.
    /// </summary>
    public bool IsEnvironmentalReadOnly { get; set; }

    /// <summary>
    /// Is used for drawing the grid on the given control.
    /// </summary>
    /// <param name="control">control where the grid will be drawn.</param>
    public void OnInitializeControl(Control control)
    {
      Control grpBxAddressMapping = control;

      // Only a control named "DxTable" receives the grid; any other control, or null, is ignored
      // without a change.
      if (grpBxAddressMapping == null || !(grpBxAddressMapping.Name.Equals(m_AddressMappingAccessibleName)))
      {
        return;
      }

      // The attribute subscription is made only once per controller, although the grid is rebuilt
      // on every call. Dispose removes it again.
      if (!this.m_IsControlInitialised)
      {
        this.m_IsControlInitialised = true;

        // register observer for online states
        m_ConfigObject.Events.RegisterAttributeChanged("IsSessionReadOnly", OnIsSessionReadOnlyChanged);
      }

      this.InitializeDomainGrid();
      this.UpdateGrid();

      grpBxAddressMapping.Controls.Add(this.Grid);
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void FillSlotNodes(ref System.Xml.XmlNode treeHierarchyEntry)
    {
    }

    /// <summary>
    /// The Dispose method of the controller must be implemented like the following 
    /// implementation. It destroys the grid and removes the attribute change 
    /// subscription.
    /// </summary>
    public void Dispose()
    {
      // m_ConfigObject is set to null further down, so it must still be assigned when Dispose
      // starts.
      m_ConfigObject.Events.UnregisterAttributeChanged("IsSessionReadOnly", OnIsSessionReadOnlyChanged);

      if (this.Grid != null && !this.Grid.IsDisposed)
      {
        // The grid data is detached before the grid is disposed, so the disposed grid no longer
        // references the view data.
        this.Grid.Body.GridData = null;
        this.Grid.Dispose();
      }

      this.Grid = null;

      this.UnregisterCommandTarget();

      // Release the view data explicitly, because the addressmap view data implementation hold a reference (in
      // the items) to the configuration controller that holds a reference to the configuration object that holds
      // a reference to the UI client, which in turn holds a back reference to the Controller. This would kind of
      // prevent the release of controller instance.
      if (this.m_ViewData != null)
      {
        this.m_ViewData.Clear();
        ((PnDxAddressMapViewData)this.m_ViewData).Dispose();
      }

      this.m_ViewData = null;

      this.m_AddNewAddressMapItemClientCallback = null;
      this.m_RemoveAddressMapItemsClientCallback = null;

      this.m_FillViewDataCallback = null;

      // This clears the same dictionary the caller passed to the constructor, because it is stored
      // by reference.
      this.m_ColumnHeaders.Clear();
      this.m_ColumnHeaders = null;

      this.m_ConfigObject = null;

      if (this.m_TipInfoProvider != null)
      {
        this.m_TipInfoProvider.Dispose();
      }

      this.m_TipInfoProvider = null;
    }

    /// <summary>
    /// Deletes current address mapping selection
    /// </summary>
    public void DeleteItems()
    {
      // An empty selection issues no delete command.
      IList<IPnDxAddressMapItem> selectedItems = this.GetSelectionOfActiveGrid();
      if (selectedItems.Count > 0)
      {
        this.DeleteAddressMapItemCommandExecute(selectedItems);
      }
    }

    /// <summary>
    /// The items of the rows selected in the grid's body, each once, in the order selected (all items where all rows are
    /// selected); none without a grid.
    /// </summary>
    private IList<IPnDxAddressMapItem> GetSelectionOfActiveGrid()
    {
      var items = new List<IPnDxAddressMapItem>();
      if (this.Grid?.Body == null)
      {
        return items;
      }
      foreach (AreaDescription area in this.Grid.Body.SelectionManager.Selection.SelectionAreaList)
      {
        IEnumerable<object> rows = area.RowIdentifiers == AreaDescription.AllRows ? this.m_ViewData.Cast<object>() : area.RowIdentifiers;
        foreach (object row in rows)
        {
          if (row is IPnDxAddressMapItem item && !items.Contains(item))
          {
            items.Add(item);
          }
        }
      }
      return items;
    }

    /// <summary>
    /// Get the currently selected items in the addressmap grid as list
    /// </summary>
    /// <returns>Generic list of currently selected addressmap items</returns>
    public IList<IPnDxAddressMapItem> GetPnDxTableItemsOfGrid()
    {
      return this.GetSelectionOfActiveGrid();
    }

    /// <summary>
    /// permits the clients to call UpdateGrid() from outside of the controller
    /// </summary>
    public void CallUpdateGrid()
    {
      this.UpdateGrid();
    }

    /// <summary>
    /// Deletes the selected items.
    /// </summary>
    /// <param name="items">The selected items.</param>
    private void DeleteAddressMapItemCommandExecute(IList<IPnDxAddressMapItem> items)
    {
      // Initialisation
      ICommand command;
      ICommandProcessor commandProcessor;

      // get command from CommandProcessor
      IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(m_ConfigObject);

      commandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

      // Without a loaded command processor or a command target, the delete is dropped silently.
      // The target exists only after the grid has been initialised and before Dispose.
      if ((commandProcessor != null) && (m_CommandTarget != null))
      {
        // get command parameter and create command.
        NameObjectCollection commandParameter = new NameObjectCollection();
        commandParameter["RemoveAddressMapItemsClientCallback"] = this.m_RemoveAddressMapItemsClientCallback;
        commandParameter["Items"] = items;

        command = commandProcessor.CreateCommand("Hwcn.DeleteAddressMapItem", null, commandParameter);
        command.CommandTarget = this.m_CommandTarget;

        commandProcessor.Execute(command);
      }
    }

    /// <summary>
    /// Refreshes the grid content.
    /// </summary>
    private void UpdateGrid()
    {
      if (this.Grid == null)
      {
        return;
      }

      // Layout is suspended while the data and enabled state change, and resumed before scrolling.
      this.Grid.SuspendLayout();

      // fill view data
      this.FillViewData();
      // Order matters. AdjustOnlineState can set Enabled back to true, while
      // AdjustReferenceProjectState can only set it to false. Running them in the other order
      // would re-enable the grid for a read-only project.
      this.AdjustOnlineState();
      this.AdjustReferenceProjectState();

      this.ViewData.UpdateView();
      this.Grid.Body.Rebuild();

      this.Grid.ResumeLayout();

      // set visible items
      this.SetVisibleItems();
    }

    /// <summary>
    /// Sets the visible items.
    /// </summary>
    private void SetVisibleItems()
    {
      // The count includes the dummy new-row item when FillViewData added one.
      int itemsCount = ((PnDxAddressMapViewData)this.m_ViewData).Count;
      if (itemsCount <= m_VisibleRows)
      {
        return;
      }

      // Scrolls so the last eight rows are shown. For example, 12 items give a top row index of 12
      // - 8 = 4, showing rows 4 to 11. With 8 or fewer items nothing is scrolled.
      int lastRowIndex = itemsCount - m_VisibleRows;
      this.Grid.Body.SetMostTopVisibleRow(((PnDxAddressMapViewData)this.m_ViewData)[lastRowIndex]);
    }

    /// <summary>
    /// Adjusts the online state.
    /// </summary>
    private void AdjustOnlineState()
    {
      if (this.m_OnlineService != null)
      {
        this.Grid.Enabled = !this.m_OnlineService.IsOnline;
      }
    }

    /// <summary>
    /// Adjusts the enabled state of the refernece projects.
    /// </summary>
    private void AdjustReferenceProjectState()
    {
      if (IsReferenceProject())
      {
        this.Grid.Enabled = false;
      }
    }

    /// <summary>
    /// Determines whether this instance is reference project.
    /// </summary>
    /// <returns>True, if this instace is reference project; false otherwise.</returns>
    private bool IsReferenceProject()
    {
      ICorePersistence corePersistence = m_ConfigObject.ConfigObject.CoreObject.Persistence;

      // When the attribute is absent the session counts as writable (default false). A closed or
      // read-only persistence also makes the project read-only.
      bool isreadOnly = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsSessionReadOnly", new AttributeAccessCode(), false);
      return (isreadOnly || !corePersistence.IsOpen || corePersistence.IsReadOnly);
    }

    /// <summary>
    /// the callback for AddRemoveAddressMapItemCommand 
    /// </summary>
    /// <param name="typeString">type string</param>
    /// <param name="transferAreaName">transfer area name</param>
    /// <param name="dxModuleOrRelationName">dx module or relation name</param>
    /// <param name="positionNumber">position number</param>
    /// <returns>true if address map item was successfully added</returns>
    private bool AddNewAddressMapItemCallback(string typeString, string transferAreaName, string dxModuleOrRelationName, int positionNumber)
    {
      // Initialisation
      ICommand command;
      ICommandProcessor commandProcessor;

      commandProcessor = GeneralUtilities.GetWorkingContext(m_ConfigObject).DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
      if (commandProcessor != null)
      {
        // get command parameter and create command.
        NameObjectCollection commandParameter = new NameObjectCollection();
        commandParameter["AddNewAddressMapItemClientCallback"] = this.m_AddNewAddressMapItemClientCallback;
        commandParameter["typeString"] = typeString;
        commandParameter["transferAreaName"] = transferAreaName;
        commandParameter["dxModuleOrRelationName"] = dxModuleOrRelationName;
        commandParameter["positionNumber"] = positionNumber;
        // The add command is told not to select the new row and not to run input validation.
        commandParameter["SuppressAutoSelection"] = true;
        commandParameter["RequiresInputValidation"] = false;

        command = commandProcessor.CreateCommand("Hwcn.AddNewAddressMapItem", null, commandParameter);
        // This relies on the command target created by InitializeDomainGrid. The cell editors
        // calling this method exist only after that initialisation.
        command.CommandTarget = this.m_CommandTarget;

        commandProcessor.Execute(command);

        // Only Success counts as added. Any other return code, or a processor that could not be
        // loaded, yields false.
        if (command.CommandResult.ReturnCode == CommandReturnCodes.Success)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Initializes the domain grid.
    /// </summary>
    private void InitializeDomainGrid()
    {
      this.InitializeGrid();

      // Unregister first, because each call to OnInitializeControl builds a new grid.
      // Unregistering also nulls the router and target, so RegisterCommandTarget then loads the
      // router again and creates a fresh target bound to the current state.
      this.UnregisterCommandTarget();
      this.RegisterCommandTarget();
    }

    /// <summary>
    /// Initializes the Domain grid.
    /// </summary>
    private void InitializeGrid()
    {
      this.Grid = new Grid();
      this.Grid.Create(null);

      this.Grid.AccessibleName = m_AddressMappingIdentifier;
      this.InitializeGridColumns();
      this.Grid.Body.GridData = this.ViewData;
      this.Grid.RowHeader.RowHeaderVisible = true;
      this.Grid.RowHeader.AllowRowReorder = false;
      // In a read-only environment the row header shows no context menu, so no delete is offered
      // there.
      this.Grid.RowHeader.DisplayContextMenu = !this.IsEnvironmentalReadOnly;
      this.Grid.RowHeader.DeleteRowsEvent += this.OnDeleteRows;
      this.Grid.RowHeader.ContextMenuItemsEdit += OnContextMenuItemsEdit;
      this.Grid.DoOperation();
    }

    /// <summary>
    /// Called when rows should be deleted
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">Information about the event.</param>
    private void OnDeleteRows(object sender, DeleteRowsEventArgs e)
    {
      IList<IPnDxAddressMapItem> realItems = new List<IPnDxAddressMapItem>();

      // The selected row identifiers must be an object array of IPnDxAddressMapItem. The foreach
      // casts each element and throws InvalidCastException for any other element type.
      object[] deleteRows = (object[]) e.CurrentSelectedRowIdentifier;

      // filter dummy item
      foreach (IPnDxAddressMapItem item in deleteRows)
      {
        // The dummy new-row item is never passed to the delete command.
        if (!(item is PnDxAddressMapItemDummy))
        {
          realItems.Add(item);
        }
      }

      if (realItems.Count > 0)
      {
        this.DeleteAddressMapItemCommandExecute(realItems);
      }
      else
      {
        // When only the dummy row was selected, nothing is deleted and the grid is rebuilt from
        // the view data instead.
        this.UpdateGrid();
      }
    }

    /// <summary>
    /// The call back function is used to enable/disable menu entries
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event argument. The property ContextMenu specifies 
    /// the current context menu which is visualized after this call.</param>
    private static void OnContextMenuItemsEdit(object sender, ContextMenuEventArgs e)
    {
      if ( e == null || e.ContextMenu == null )
      {
        return;
      }

      // The traverse of the menu items shall be done in reversed direction in anticipation of collection shrinking.
      for (int index = e.ContextMenu.Count - 1; index >= 0; index--)
      {
        IBarItem barItem = e.ContextMenu[index];
        
        if ((barItem != null) && (barItem.ActionItem != null))
        {
          // Clipboard, undo and start entries are removed from the row header menu. All other
          // entries stay.
          switch ((ContextMenuCommandId)barItem.ActionItem.CommandID)
          {
            case ContextMenuCommandId.Cut:
            case ContextMenuCommandId.Copy:
            case ContextMenuCommandId.Paste:
            case ContextMenuCommandId.CopaConverter:
            case ContextMenuCommandId.ClearWithFormulas:
            case ContextMenuCommandId.CutColumn:
            case ContextMenuCommandId.CopyCurrentColumn:
            case ContextMenuCommandId.Start:
            case ContextMenuCommandId.Undo:
              e.ContextMenu.Remove(barItem);

              break;
            default:
              break;
          }
        }
      }
    }

    /// <summary>
    /// Initializes the columns.
    /// </summary>
    private void InitializeGridColumns()
    {
      if (this.Grid == null)
      {
        return;
      }

      foreach (KeyValuePair<PnDxAddressMapColumnSetup.ColumnId, PnDxAddressMapColumnSetup> column in this.m_ColumnHeaders)
      {
        string columnId = column.Value.ColumnIdString;

        this.Grid.AddColumn(columnId, null);
        this.Grid.ColumnHeader.CaptionItems[columnId, 0].Content.WriteAttribute(column.Value.Name);

        if (column.Value.Painter != null)
        {
          this.Grid.Body.Columns[columnId].Painter = column.Value.Painter;
        }

        if (column.Value.Editor != null)
        {
          this.Grid.Body.Columns[columnId].Editor = column.Value.Editor;

          // set the addnewaddressmapitemcallback delegate in the cbuilder generated cell editor (address mapping/transfer area)
          if( column.Key == PnDxAddressMapColumnSetup.ColumnId.TransferAreaName)
          {
            ((PnDxAddressMapStringCellEditor)this.Grid.Body.Columns[columnId].Editor).SetAddNewAddressMapItemCallback(this.AddNewAddressMapItemCallback);
            ((PnDxAddressMapStringCellEditor)this.Grid.Body.Columns[columnId].Editor).SetGetNextAvailableTransferAreaNameCallback(this.m_GetNextAvailableTransferAreaNameCallback);
          }

          // set the addnewaddressmapitemcallback delegate in the cbuilder generated cell editor (address mapping/type)
          if (column.Key == PnDxAddressMapColumnSetup.ColumnId.Type)
          {
            ((PnDxAddressComboBoxCellEditor)this.Grid.Body.Columns[columnId].Editor).SetAddNewAddressMapItemCallbackProperty(this.AddNewAddressMapItemCallback);
          }
        }

        // set the column width from the value saved in columns setup, this is changed after the grid gets loaded.
        this.Grid.Body.Columns[columnId].Width = column.Value.Width;

        if (column.Key == PnDxAddressMapColumnSetup.ColumnId.CommunicationDirection)
        {
          // Only the communication direction header shows an image, on its left side.
          this.Grid.ColumnHeader.Columns[columnId].Painter.ShowLeftArea = true;
          this.Grid.ColumnHeader.Columns[columnId].Painter.LeftSideImage = PNFunctions.IOCommBidi;
        }
      }

      // Check if the settings are saved in the DB
      if (SettingsService.SettingNodeExists("CCDXColumns"))
      {
        // if exist get the setting values for the all columns.
        foreach (Column column in this.Grid.Body.Columns)
        {          
          // column width saved in the settings db using the column identifier as the key
          int val = SettingsService.GetValue<int>(string.Format("CCDXColumns/{0}", column.Identifier));
          
          // set the column width from the value save in the DB, this gets updated if the columns is resized.
          column.Width = val;

          // register the columnwidthchanged event to update the settings DB whenever the column is resized.
          column.WidthChangedEvent += this.OnColumnWidthChangedHandler;
        }
      }
      else
      {
        foreach (Column column in this.Grid.Body.Columns)
        {
          // store the initial column width, so every column has a saved value once the node exists.
          SettingsService.SetValue<int>(string.Format("CCDXColumns/{0}", column.Identifier), column.Width);

          // register the columnwidthchanged event to update the settings DB whenever the column is resized.
          column.WidthChangedEvent += this.OnColumnWidthChangedHandler;
        }
      }

      // set the tipinfo provider for the column header
      this.m_TipInfoProvider.Register(this.Grid.ColumnHeader.ToolTipManager);
    }

    /// <summary>
    /// Stores the column width in the settings DB when the width of the column changes.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnColumnWidthChangedHandler(object sender, Siemens.Automation.UI.Controls.Grid.ColumnWidthChangedEventArgs e)
    {
      // check the column object that the width has been changed
      if (e.Column != null)
      {
        // column width saved in the settings db using the column identifier as the key
        SettingsService.SetValue<int>(string.Format("CCDXColumns/{0}", e.Column.Identifier), e.Width);
      }
    }

    /// <summary>
    /// called when the IsSessionReadOnly was changed
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event arguments</param>
    private void OnIsSessionReadOnlyChanged(object sender, ConfigObjectEventArgs e)
    {
      // The handler is registered for this attribute only; the check also ignores any other
      // attribute that is reported.
      if (e.Attribute == "IsSessionReadOnly")
      {
        // Same order as in UpdateGrid: the online state first, then the read-only check, which may
        // only disable the grid.
        this.AdjustOnlineState();
        this.AdjustReferenceProjectState();
      }
    }

    /// <summary>
    /// Fills the view data with all sender side Dx tables the current device is used within.
    /// </summary>
    private void FillViewData()
    {
      // The callback gets the field by ref and may replace the instance. Any replacement must
      // still be a PnDxAddressMapViewData, because the rest of the class casts to that type.
      this.m_FillViewDataCallback(ref this.m_ViewData);

      // add a dummy object for the new row collector
      if (!PnDxUtility.ExistsOnlySenderSide(this.m_ConfigObject.CoreObject) && !this.IsEnvironmentalReadOnly)
      {
        this.m_ViewData.Add(new PnDxAddressMapItemDummy(this.m_AddressMappingFactory.CreateAddressMapItemUtils(m_ConfigObject)));
      }
    }

    /// <summary>
    /// RegisterCommandTarget
    /// </summary>
    private void RegisterCommandTarget()
    {
      if (m_CommandRouter == null)
      {
        IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(m_ConfigObject);
        m_CommandRouter = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
      }

      if (m_CommandTarget == null)
      {
        m_CommandTarget = new PnDxAddressMapGridCommandTarget(this);
      }

      // In a read-only environment the target is still created, so direct calls can reach it, but
      // the router does not route these commands to it.
      if (this.IsEnvironmentalReadOnly)
      {
        return;
      }

      string[] cmdsDomGrid = { "Application.Delete" };
      string[] cmdsAddNewAddrMapItem = { "Hwcn.AddNewAddressMapItem" };
      string[] cmdsDeleteAddrMapItem = { "Hwcn.DeleteAddressMapItem" };

      if (m_CommandRouter != null)
      {
        m_CommandRouter.RegisterCommandTarget(HWCommandRoutingLevel.WithinCurrentWindow, m_CommandTarget, cmdsDomGrid);
        m_CommandRouter.RegisterCommandTarget(HWCommandRoutingLevel.WithinCurrentWindow, m_CommandTarget, cmdsAddNewAddrMapItem);
        m_CommandRouter.RegisterCommandTarget(HWCommandRoutingLevel.WithinCurrentWindow, m_CommandTarget, cmdsDeleteAddrMapItem);
      }
    }

    /// <summary>
    /// UnregisterCommandTarget
    /// </summary>
    private void UnregisterCommandTarget()
    {
      if (m_CommandRouter != null && m_CommandTarget != null)
      {
        m_CommandRouter.UnregisterCommandTarget(m_CommandTarget);
      }

      // Both fields are reset even when nothing was registered, so the next registration starts
      // from a fresh lookup.
      m_CommandRouter = null;
      m_CommandTarget = null;
    }
 
  }
  #endregion IPnDxAddressMapController implementation
}
