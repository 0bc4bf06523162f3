using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.VatService.ApplicationServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Automation.Basics.Online;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Online;
using Siemens.Welrator.Lang.VatService.ApplicationServices;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.VatService.AutoFill;
using Siemens.Welrator.PlcLanguages.VatService.DataExchange;
using Siemens.Welrator.PlcLanguages.VatService.Navigator;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// The watch and force table service of a project (loaded as "PlcLanguages.VatService"): it
  /// keeps one device per controller target, through which the tables of that target run their
  /// jobs, hands out the device's force table, and keeps the tables it opened.
  /// </summary>
  internal class VatService : DlcBase, IVatService, IVatServiceFunctions, ICommandTarget
  {
    private readonly List<IVatDevice> m_VatDevices = new List<IVatDevice>();
    private readonly IDictionary<ICoreObject, IVarTable> m_OpenedVarTables = new Dictionary<ICoreObject, IVarTable>();
    private SettingsProvider m_SettingsProvider;
    private VatCoreObjectFactory m_CoreObjectFactory;
    private string m_LastSavedVatName;

    /// <summary>
    /// The devices of the controller targets whose tables were opened.
    /// </summary>
    public IList VatDevices
    {
      get { return m_VatDevices; }
    }

    /// <summary>
    /// The mnemonic and the user interface language, from the application's settings.
    /// </summary>
    internal SettingsProvider Settings
    {
      get { return m_SettingsProvider ?? (m_SettingsProvider = new SettingsProvider(GetCommonService<ISettingsService>())); }
    }

    /// <summary>
    /// Creates the table objects in the project the service works in.
    /// </summary>
    internal VatCoreObjectFactory CoreObjectFactory
    {
      get { return m_CoreObjectFactory ?? (m_CoreObjectFactory = new VatCoreObjectFactory(WorkingContext)); }
    }

    public Mnemonic CurrentMnemonic
    {
      get { return Settings.CurrentMnemonic; }
    }

    public CultureInfo CurrentGuiLanguage
    {
      get { return Settings.CurrentGuiLanguage; }
    }

    public event EventHandler<SettingChangedEventArgs> MnemonicChangedEventBussinessLogic
    {
      add { Settings.MnemonicChangedEventBussinessLogic += value; }
      remove { Settings.MnemonicChangedEventBussinessLogic -= value; }
    }

    public event EventHandler<SettingChangedEventArgs> MnemonicChangedEvent
    {
      add { Settings.MnemonicChangedEvent += value; }
      remove { Settings.MnemonicChangedEvent -= value; }
    }

    public IDebugService DebugService
    {
      get { return GetCommonService<IDebugService>(); }
    }

    public IFeedbackService FeedbackService
    {
      get { return GetCommonService<IFeedbackService>(); }
    }

    /// <summary>
    /// The default language of the project the service works in.
    /// </summary>
    public CultureInfo CurrentProjectLanguage
    {
      get { return CoreObjectFactory.CurrentProjectLanguage; }
    }

    /// <summary>
    /// The arguments the access control of the tables was last set with.
    /// </summary>
    internal NameObjectCollection AccessControlArguments { get; private set; }

    /// <summary>
    /// The device of the given controller target; null if none of its tables was opened.
    /// </summary>
    public IVatDevice GetVatDevice(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        return null;
      }
      return m_VatDevices.Find(device => controllerTarget.Equals(device.ControllerTarget));
    }

    /// <summary>
    /// The device named by the given device string; null if no device has it.
    /// </summary>
    public IVatDevice GetVatDevice(string str)
    {
      return m_VatDevices.Find(device => device.DeviceString == str);
    }

    /// <summary>
    /// The force table of the given controller target: the active force table of its device.
    /// </summary>
    public IVarTable GetForceTable(ICoreObject controllerTarget)
    {
      IVatDevice device = GetVatDevice(controllerTarget);
      return device == null ? null : device.GetActiveForceTable();
    }

    /// <summary>
    /// Creates a watch table of the given name (made unique) below the parent, opens it and
    /// remembers its name as the last one stored.
    /// </summary>
    public IVarTable NewTable(ICoreObject parent, string tableName, NameObjectCollection initialArguments)
    {
      if (parent == null)
      {
        throw new ArgumentNullException("parent");
      }
      ICoreObject tableObject = CoreObjectFactory.CreateVarTableData(parent, tableName, initialArguments);
      var table = new VarTableModifyExtension(this, new VarTableStorage(tableObject, null));
      m_OpenedVarTables[tableObject] = table;
      m_LastSavedVatName = tableObject.GetName();
      return table;
    }

    /// <summary>
    /// A watch table of the controller target that lives only in memory and is never stored.
    /// </summary>
    public IVarTable CreateVirtualVarTable(ICoreObject controllerTarget, string tableName = null, string author = null)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException("controllerTarget");
      }
      return new VarTableModifyExtension(this, new VarTableVirtualStorage(controllerTarget, tableName, author ?? string.Empty));
    }

    /// <summary>
    /// The name of the table NewTable stored last; null before any.
    /// </summary>
    public string GetLastSavedVatName()
    {
      return m_LastSavedVatName;
    }

    /// <summary>
    /// Tells every opened table that the properties dialog was cancelled: the tags and data
    /// blocks may have changed meanwhile, so the tables update their lines as after an ident change.
    /// </summary>
    public void NotifyShowPropertiesCanceledToAllOpenTables()
    {
      foreach (IVarTable table in new List<IVarTable>(m_OpenedVarTables.Values))
      {
        (table as VarTableBase)?.SpecialUpdateOfVarLinesAfterIdentChangedEvent();
      }
    }

    /// <summary>
    /// Watch and force tables belong to the controller targets.
    /// </summary>
    public bool IsAvailableFor(ICoreObject offlineControllerTarget)
    {
      return offlineControllerTarget != null && offlineControllerTarget.IsTypeOf(S7ControllerTargetData.FullName);
    }

    /// <summary>
    /// The opened table of the given table object; null if the service did not open it.
    /// </summary>
    public IVarTable GetOpenedVarTable(ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }
      return m_OpenedVarTables.TryGetValue(coreObject, out IVarTable table) ? table : null;
    }

    public void SetAccessControl(NameObjectCollection arguments)
    {
      AccessControlArguments = arguments;
    }

    private ITimerFactory m_TimerFactory;
    private IUndoState m_UndoState;
    private IValueFormatProviderAccess m_FormatProviderAccess;
    private IVatDataExchangeService m_DataExchangeService;
    private VatServiceAutoFill m_VatServiceAutoFill;
    private VatServiceNavigator m_Navigator;

    /// <summary>
    /// Whether the autofill steps through the members of structured operands (true) or through
    /// absolute addresses (false, the default).
    /// </summary>
    internal static bool UseStructuredOperands { get; set; }

    // The services of the working context the tables and their views use.
    public IAddressService AddressService => GetCommonService<IAddressService>();

    public IElementaryDataTypeService DataTypeService => GetCommonService<IElementaryDataTypeService>();

    public IFolderService FolderService => GetCommonService<IFolderService>();

    public ICommandProcessor CommandProcessor => GetCommonService<ICommandProcessor>();

    public ISplOnlineService OnlineService => GetCommonService<ISplOnlineService>();

    public INotificationService NotificationService => GetCommonService<INotificationService>();

    public ISplDocumentOfflineOnlineStatusService SplDocumentOfflineOnlineStatusService => GetCommonService<ISplDocumentOfflineOnlineStatusService>();

    public IFailsafeDebugFacade FailsafeDebugFacade => GetCommonService<IFailsafeDebugFacade>();

    public ISynchronizer ThreadSynchronizer => GetCommonService<ISynchronizer>();

    // What the core object factory holds for the project the service works in.
    public ICoreContext Context => CoreObjectFactory.CoreContext;

    public INameService NameService => CoreObjectFactory.NameService;

    public IObjectTypeInfo VarTableTypeInfo => CoreObjectFactory.VarTableTypeInfo;

    public IAttributeInfo CoreNameAttributeInfo => CoreObjectFactory.CoreNameAttributeInfo;

    public IObjectTypeInfo VarTableForceTypeInfo => CoreObjectFactory.VarTableForceTypeInfo;

    public IAttributeInfo CoreNameAttributeInfoForce => CoreObjectFactory.CoreNameAttributeInfoForce;

    /// <summary>
    /// Creates the timers of the tables; synchronized timers call back in the scope of the working context.
    /// </summary>
    public ITimerFactory TimerFactory
    {
      get { return m_TimerFactory ?? (m_TimerFactory = new TimerFactory(GetCommonService<ICallbackScope>())); }
    }

    /// <summary>
    /// Whether the undo manager of the working context is undoing or redoing.
    /// </summary>
    public IUndoState UndoState
    {
      get { return m_UndoState ?? (m_UndoState = new UndoState(GetCommonService<IUndoManager>())); }
    }

    private Businesslogic.VarTableLoader m_VarTableLoader;

    /// <summary>
    /// Loads tables from their storage.
    /// </summary>
    public Businesslogic.VarTableLoader VarTableLoader
    {
      get { return m_VarTableLoader ?? (m_VarTableLoader = new Businesslogic.VarTableLoader(this)); }
    }

    public IValueFormatProviderAccess FormatProviderAccess
    {
      get { return m_FormatProviderAccess ?? (m_FormatProviderAccess = ValueFormatProviderAccess.Create(DlcManager)); }
    }

    /// <summary>
    /// Imports and exports the tables.
    /// </summary>
    public IVatDataExchangeService DataExchangeService
    {
      get { return m_DataExchangeService ?? (m_DataExchangeService = new VatDataExchangeService(new VatDataExchangerFactory(this, WorkingContext))); }
    }

    public VatServiceAutoFill VatServiceAutoFill
    {
      get { return m_VatServiceAutoFill ?? (m_VatServiceAutoFill = new VatServiceAutoFill(this)); }
    }

    private VatServiceNavigator Navigator
    {
      get { return m_Navigator ?? (m_Navigator = new VatServiceNavigator(this)); }
    }

    /// <summary>
    /// The folder of the controller target that holds the tables of the given type; null where it has none.
    /// </summary>
    public ICoreObject LoadParentFolder(ICoreObject controllerTarget, IObjectTypeInfo tableTypeInfo)
    {
      return FolderService.GetAppropriateFolder(controllerTarget, tableTypeInfo, false);
    }

    /// <summary>
    /// The force table of the controller target, as its navigator finds it below the target.
    /// </summary>
    public ICoreObject GetForceTableCoreObject(ICoreObject controllerTarget)
    {
      return Navigator.GetForceTableCoreObject(controllerTarget);
    }

    /// <summary>
    /// The type of the given name in the meta of the context.
    /// </summary>
    internal static IObjectTypeInfo GetObjectTypeInfo(ICoreContext context, string typeName)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }
      return context.Meta.GetObjectType(typeName);
    }

    /// <summary>
    /// The string of the given id from the resources of the named assembly (the service's own
    /// assembly where none of that name is loaded).
    /// </summary>
    #region Command target

    private Commands.ICommandHandlerFactory m_CommandHandlerFactory;

    /// <summary>
    /// The handlers of the service's commands, one per command id, made on first use.
    /// </summary>
    internal Commands.ICommandHandlerFactory CommandHandlerFactory
    {
      get
      {
        return m_CommandHandlerFactory ?? (m_CommandHandlerFactory =
          new Siemens.Welrator.Lang.VAT.DAC.Commands.CachingCommandHandlerFactory(new Commands.CommandHandlerFactory(this)));
      }
    }

    /// <summary>
    /// The handler of the command's id; null for a command the service does not handle.
    /// </summary>
    private ICommandTarget GetCommandHandler(ICommand command)
    {
      if (command == null || !CommandHandlerFactory.IsCommandSupported(command.CommandID))
      {
        return null;
      }
      return CommandHandlerFactory.CreateCommandHandler(command.CommandID);
    }

    // As the target of its commands, the service hands each one on to the handler of its id.
    CommandResult ICommandTarget.Execute(ICommand command)
    {
      ICommandTarget handler = GetCommandHandler(command);
      return handler == null ? new CommandResult(CommandReturnCodes.Failed) : handler.Execute(command);
    }

    bool ICommandTarget.IsResponsible(ICommand command)
    {
      ICommandTarget handler = GetCommandHandler(command);
      return handler != null && handler.IsResponsible(command);
    }

    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      ICommandTarget handler = GetCommandHandler(command);
      return handler != null && handler.UpdateCommandUI(command, updateUI);
    }

    TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
      ICommandTarget handler = GetCommandHandler(command);
      return handler == null ? default(TargetUndoBehavior) : handler.GetUndoBehavior(command);
    }

    string ICommandTarget.CreateMacro(ICommand command)
    {
      ICommandTarget handler = GetCommandHandler(command);
      return handler == null ? null : handler.CreateMacro(command);
    }

    void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
      ICommandTarget handler = GetCommandHandler(command);
      if (handler == null)
      {
        simpleDescription = null;
        detailedDescription = null;
        tooltipText = null;
        return;
      }
      handler.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
    }

    #endregion

    #region Functions of the service's commands and views

    /// <summary>
    /// The type of the tags that carry their own ident (EAMTZ tags), which the autofill leaves out.
    /// </summary>
    public IObjectTypeInfo EAMTZTypeInfo
    {
      get { return GetObjectTypeInfo(Context, "Siemens.Automation.DomainModel.EAMTZTagData"); }
    }

    /// <summary>
    /// Opens the watch table in its editor, through the framework's edit command.
    /// </summary>
    public void SendCommandOpenWatchtable(ICoreObject watchTable, ICommand command)
    {
      ICommand openCommand = CommandProcessor.CreateCommand("Application.EditObject", new[] { watchTable });
      if (openCommand != null)
      {
        CommandProcessor.Execute(openCommand);
      }
    }

    /// <summary>
    /// Appends the table's new last empty line through the service's create-line command, so it can be undone.
    /// </summary>
    public void CreateNewLastEmptyLineWithCommand(IVarTable table)
    {
      ICommand createCommand = CommandProcessor.CreateCommand(VatStringDefs.CommandIds.CommandCreateNewVarLineId, new object[] { table });
      if (createCommand != null)
      {
        CommandProcessor.Execute(createCommand);
      }
    }

    /// <summary>
    /// The command that merges the forced operands and values of the device into the force table.
    /// </summary>
    public ICommand CreateShowForceValuesCommand(VarTable table)
    {
      return CommandProcessor.CreateCommand(VatStringDefs.CommandIds.CommandMergeForcedOperandsAndValuesId, new object[] { table });
    }

    /// <summary>
    /// Closes the table opened on the object (before the object is deleted): it leaves the opened
    /// tables and is disposed.
    /// </summary>
    public void CloseTable(ICoreObject table)
    {
      IVarTable openedTable = GetOpenedVarTable(table);
      if (openedTable != null)
      {
        m_OpenedVarTables.Remove(table);
        (openedTable as IDisposable)?.Dispose();
      }
    }

    /// <summary>
    /// A table that closes itself leaves the opened tables.
    /// </summary>
    public void CloseTable(IVarTable table)
    {
      foreach (KeyValuePair<ICoreObject, IVarTable> entry in new List<KeyValuePair<ICoreObject, IVarTable>>(m_OpenedVarTables))
      {
        if (entry.Value == table)
        {
          m_OpenedVarTables.Remove(entry.Key);
        }
      }
    }

    /// <summary>
    /// The force status table of a controller target or of its force table object: the one opened on
    /// the force table object, else one made and opened there for the device of its target; null
    /// without a force table object or device.
    /// </summary>
    public IVarTable GetForceStatusTable(ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        return null;
      }
      ICoreObject forceTableObject = coreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Debugging.VarTableForceData.FullName)
        ? coreObject : GetForceTableCoreObject(coreObject);
      if (forceTableObject == null)
      {
        return null;
      }
      IVarTable table = GetOpenedVarTable(forceTableObject);
      if (table != null)
      {
        return table;
      }
      var storage = new VarTableStorage(forceTableObject, null);
      var device = GetVatDevice(storage.ControllerTarget) as Siemens.Welrator.Lang.VatService.Businesslogic.Device.IVatDeviceInternal;
      if (device == null)
      {
        return null;
      }
      table = new VarTableForceStatus(this, storage, device);
      m_OpenedVarTables[forceTableObject] = table;
      return table;
    }

    /// <summary>
    /// Sorts the given tables by the jobs that would end with them: running modify jobs, enabled
    /// periphery outputs the table's device answers for, and running modify jobs on failsafe operands.
    /// </summary>
    public void GetTablesWithRunningModifyOrEnablePeripheryOutputJobs(IList<IVarTableInternal> varTables, out IList<IVarTable> tablesWithCbmJob, out IList<IVarTable> tablesWithEnablePeripheryOutputsJob, out IList<IVarTable> tablesWithPxJob)
    {
      tablesWithCbmJob = new List<IVarTable>();
      tablesWithEnablePeripheryOutputsJob = new List<IVarTable>();
      tablesWithPxJob = new List<IVarTable>();
      foreach (IVarTableInternal varTable in varTables)
      {
        if (varTable.Device == null)
        {
          continue;
        }
        if (varTable.Device.IsResponsibleForEnabledPeripheralOutput(varTable) && !varTable.DisablesPeripheryOutputs)
        {
          tablesWithEnablePeripheryOutputsJob.Add(varTable);
        }
        if (varTable.IsModifying && !varTable.IsStoppingModifyJobs && varTable.VarJobCollection != null)
        {
          var modifyJobs = varTable.VarJobCollection.FindJobs(Siemens.Welrator.Lang.Model.Debugging.VatJob.Modify, true);
          if (modifyJobs != null && modifyJobs.Count > 0)
          {
            if (varTable.RunningModifyJobsContainFailsafeOperands)
            {
              tablesWithPxJob.Add(varTable);
            }
            else
            {
              tablesWithCbmJob.Add(varTable);
            }
          }
        }
      }
    }

    /// <summary>
    /// Whether the project runs an Openness import or export now.
    /// </summary>
    public bool IsOpnsImportmode
    {
      get { return Siemens.Welrator.PlcLanguages.BlockLogic.OpnsStaticHelper.GetEngineeringState(WorkingContext).ImportMode; }
    }

    public bool IsOpnsExportmode
    {
      get { return Siemens.Welrator.PlcLanguages.BlockLogic.OpnsStaticHelper.GetEngineeringState(WorkingContext).ExportMode; }
    }

    /// <summary>
    /// The service's navigator over its tables, made on first use.
    /// </summary>
    public VatServiceNavigator GetOrCreateNavigator()
    {
      return Navigator;
    }

    #endregion

    internal static MultiLanguageString GetMultiLanguageString(string stringId, string assemblyName, string resourceName)
    {
      System.Reflection.Assembly assembly = null;
      foreach (System.Reflection.Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (string.Equals(loaded.GetName().Name + ".dll", assemblyName, StringComparison.OrdinalIgnoreCase))
        {
          assembly = loaded;
          break;
        }
      }
      var resources = new System.Resources.ResourceManager(resourceName, assembly ?? typeof(VatService).Assembly);
      return new MultiLanguageString(resources.GetString(stringId) ?? stringId);
    }
  }
}
