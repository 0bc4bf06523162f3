/*
 * Runs the debugging task card's breakpoint list: it routes breakpoint, run and step commands by
 * command ID to handler objects and keeps the view in step with the debug target. The debug device
 * and breakpoint service are loaded lazily through the working context's DlcManager for the
 * current Target, and their events drive redraws of the halt location, the toolbar and the
 * registers palette. Attach must run before any lazy property is read, because each load goes
 * through m_WorkingContext. SetView must run before the event handlers and most view-backed
 * members, which use m_View. PreDetach drops the event subscriptions and the device, and Detach
 * releases the icon images.
 */
#region usings
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.PLMeta.Model;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.UI.Dpi;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Condition;
using IDlc = Siemens.Automation.Basics.IDlc;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
  /// <summary>
  /// Acts as the command target for the breakpoint task card and as the IBreakpointLogic that each
  /// registered command handler receives in its constructor.
  /// </summary>
  public class BreakpointLogic : IDlc, IViewDomainLogic, ICommandTarget, ICommandTargetServiceProvider, IBreakpointLogic
  {
    public static readonly string s_InsertBreakpointCommand = "IECPL.PLFrame.Breakpoints.InsertBreakpoint";

    public static readonly string s_RunToCursorCommand = "IECPL.BlockEditorFrame.Breakpoint.RunToCursor";

    public static readonly string s_InsertDeleteBreakpointCommand = "IECPL.BlockEditorFrame.Breakpoint.Toggle";

    public static readonly string s_EnableDisableBreakpointCommand = "IECPL.LanguageFrame.BreakpointEnableDisable";

    #region Fields

    /// <summary>
    /// Maps a command ID to the handler that serves it; it stays empty until PostAttach, so before
    /// then every ICommandTarget member falls through to its default answer.
    /// </summary>
    private readonly Dictionary<string, ICommandTarget> m_Commands =
      new Dictionary<string, ICommandTarget>();

    /// <summary>
    /// Halt location currently marked in the view; it is set from the service when the device stops
    /// or a RunTo result arrives, and cleared on any other condition, on disconnect and in
    /// PreDetach.
    /// </summary>
    private IHaltAddress m_ActualHaltAddress;

    private IWorkingContext m_WorkingContext;

    private BreakpointView m_View;

    private ICommandProcessor m_CommandProcessor;

    private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();

    private IBreakpointService m_BreakpointService;

    private ICoreObject m_Target;

    private IDebugDevice m_DebugDevice;

    #endregion

    #region Properties

    public ICoreObject Target
    {
      get => m_Target;
      set => m_Target = value;
    }

    /// <summary>
    /// Loads the device on first use from the debug service for Target; if the service or device is
    /// unavailable it returns null and tries again on the next read, and it subscribes to
    /// ConnectionStateChanged once per device it loads.
    /// </summary>
    public IDebugDevice DebugDevice
    {
      get
      {
        if (m_DebugDevice == null)
        {
          if (m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.DebugService") is IDebugService debugService)
          {
            m_DebugDevice = debugService.GetDevice(Target);
          }

          if (m_DebugDevice != null)
          {
            m_DebugDevice.ConnectionStateChanged += DebugDevice_ConnectionStateChanged;
          }
        }

        return m_DebugDevice;
      }
    }

    public virtual Siemens.Automation.CommonServices.SettingsService.ISettingsService SettingsService => BlockEditorLogicBase.SettingsService;

    protected Dictionary<string, ICommandTarget> Commands => m_Commands;

    /// <summary>
    /// Connection and condition are mapped to a state: a null or Disconnected device gives Offline,
    /// Connected with condition Stopped gives Halt, Connected otherwise gives Online, and any other
    /// connection state gives Undef.
    /// </summary>
    protected ProjectState ProjectState
    {
      get
      {
        if (DebugDevice == null || DebugDevice.ConnectionState is ConnectionState.Disconnected)
        {
          return ProjectState.Offline;
        }
        else
        {
          if (DebugDevice.ConnectionState is ConnectionState.Connected)
          {
            if (DebugDevice.GetCondition() is Condition.Stopped)
            {
              return ProjectState.Halt;
            }
            else
            {
              return ProjectState.Online;
            }
          }
        }

        return ProjectState.Undef;
      }
    }

    protected IHaltAddress ActualHaltAddress => m_ActualHaltAddress;

    /// <summary>
    /// Reads m_View without a null check, so SetView must have run; it yields null while the view
    /// has no block editor control.
    /// </summary>
    private BlockEditorLogicBase BlockEditorLogicBase
    {
      get
      {
        if (m_View.BlockEditorControlBase != null)
        {
          return m_View.BlockEditorControlBase.BlockEditorLogicBase;
        }

        return null;
      }
    }

    /// <summary>
    /// Pushes the service's current registers into the RegistersView language service; reading
    /// BreakpointService here may trigger its first load and event subscription.
    /// </summary>
    internal void UpdateRegistersPalette()
    {
      if (BlockEditorLogicBase != null)
      {
        var registersView =
          BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(RegistersView)) as RegistersView;
        if ((registersView != null) && (BreakpointService != null))
        {
          registersView.DebugValues = BreakpointService.GetRegisters();
        }
      }
    }

    #endregion

    #region Functions

    #region IDlc implementation

    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public IWorkingContext WorkingContext => m_WorkingContext;

    /// <summary>
    /// Registers one handler per command ID, each handed this logic; the indexer assignment means a
    /// repeated ID would replace the earlier handler.
    /// </summary>
    public void PostAttach()
    {
      m_Commands[DeleteAllOrSelectedBreakpoints.CommandID] = new DeleteAllOrSelectedBreakpoints(this);
      m_Commands[EnableAllOrSelectedBreakpoints.CommandID] = new EnableAllOrSelectedBreakpoints(this);
      m_Commands[DisableAllOrSelectedBreakpoints.CommandID] = new DisableAllOrSelectedBreakpoints(this);
      m_Commands[DeleteAllBreakpoints.CommandID] = new DeleteAllBreakpoints(this);
      m_Commands[InsertBreakpoint.CommandID] = new InsertBreakpoint(this);
      m_Commands[DeleteBreakpoint.CommandID] = new DeleteBreakpoint(this);
      m_Commands[Run.CommandID] = new Run(this);
      m_Commands[StepOver.CommandID] = new StepOver(this);
      m_Commands[StepInto.CommandID] = new StepInto(this);
      m_Commands[StepOut.CommandID] = new StepOut(this);
      m_Commands[Editor.Commands.RunToCursor.CommandID] = new Editor.Commands.RunToCursor(this);
      m_Commands[GotoNextBreakpoint.CommandID] = new GotoNextBreakpoint(this);
      m_Commands[GotoBreakpointLocation.CommandID] = new GotoBreakpointLocation(this);
      m_Commands[BreakpointFilter.CommandID] = new BreakpointFilter(this);
    m_Commands[DisableAllBreakpoints.CommandID] = new DisableAllBreakpoints(this);
      m_Commands[DisableBreakpoint.CommandID] = new DisableBreakpoint(this);
      m_Commands[EnableAllBreakpoints.CommandID] = new EnableAllBreakpoints(this);
      m_Commands[EnableBreakpoint.CommandID] = new EnableBreakpoint(this);
      m_Commands[RemoveEnableDisableAllBreakpointsGroup.CommandID] = new RemoveEnableDisableAllBreakpointsGroup(this);
      m_Commands[InsertDeleteBreakpointToggle.CommandID] = new InsertDeleteBreakpointToggle(this);
      m_Commands[EnableDisableBreakpointToggle.CommandID] = new EnableDisableBreakpointToggle(this);
    }

    /// <summary>
    /// Only stores the context that the lazy DebugDevice, BreakpointService and CommandProcessor
    /// loads depend on.
    /// </summary>
    public bool Attach(IWorkingContext workingContext)
    {
      m_WorkingContext = workingContext;

      return true;
    }

    /// <summary>
    /// Returns null, so no copy is made for another working context.
    /// </summary>
    public IDlc Clone(IWorkingContext workingContext)
    {
      return null;
    }

    /// <summary>
    /// Unsubscribes all three service events and nulls the service, so a later BreakpointService
    /// read would load it again and resubscribe; the device is unhooked and disposed the same way.
    /// </summary>
    public void PreDetach()
    {
      m_ActualHaltAddress = null;

      if (m_BreakpointService != null)
      {
        m_BreakpointService.DeviceStateChangedEvent -= BreakpointLogic_DeviceStateChangedEvent;
        m_BreakpointService.BreakpointServiceResultAsync -= BreakpointService_BreakpointServiceResultAsync;
        m_BreakpointService.BreakpointServiceStateChanged -= BreakpointLogic_BreakpointServiceStateChanged;
        m_BreakpointService = null;
      }

      if (m_DebugDevice != null)
      {
        m_DebugDevice.ConnectionStateChanged -= DebugDevice_ConnectionStateChanged;
        m_DebugDevice.Dispose();
        m_DebugDevice = null;
      }
    }

    /// <summary>
    /// Disposes the image manager that GetIconFromResource draws toolbar icons from.
    /// </summary>
    public void Detach()
    {
      m_ImageResourceManager.Dispose();
    }

    /// <summary>
    /// Always reports that detaching may go ahead.
    /// </summary>
    public PreDetachResults CanUnload => PreDetachResults.DetachSuccess;

    public string ClassName => GetType().FullName;

    #endregion

    #region IViewDomainLogic implementation

    void IViewDomainLogic.SetPayload(object payload)
    {
    }

    void IViewDomainLogic.SetView(IView view)
    {
      // The cast requires the view to be a BreakpointView; the view is kept for toolbar, selection
      // and item redraws.
      m_View = (BreakpointView)view;
    }

    #endregion

    #region ICommandTarget

    /// <summary>
    /// Each ICommandTarget member looks up the handler by CommandID; unknown IDs give null here,
    /// NotExecuted, DontSupport, false or null descriptions.
    /// </summary>
    string ICommandTarget.CreateMacro(ICommand command)
    {
      m_Commands.TryGetValue(command.CommandID, out var handler);

      return handler?.CreateMacro(command);
    }

    CommandResult ICommandTarget.Execute(ICommand command)
    {
      m_Commands.TryGetValue(command.CommandID, out var handler);

      return handler != null ? handler.Execute(command) : new CommandResult(CommandReturnCodes.NotExecuted);
    }

    void ICommandTarget.GetDescription(ICommand command,
      out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription,
      out MultiLanguageString tooltipText)
    {
      m_Commands.TryGetValue(command.CommandID, out var handler);
      if (handler != null)
      {
        handler.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
      }
      else
      {
        simpleDescription = null;
        detailedDescription = null;
        tooltipText = null;
      }
    }

    TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
      m_Commands.TryGetValue(command.CommandID, out var handler);

      return handler?.GetUndoBehavior(command) ?? TargetUndoBehavior.DontSupport;
    }

    bool ICommandTarget.IsResponsible(ICommand command)
    {
      m_Commands.TryGetValue(command.CommandID, out var handler);

      return handler != null && handler.IsResponsible(command);
    }

    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      m_Commands.TryGetValue(command.CommandID, out var handler);

      return handler != null && handler.UpdateCommandUI(command, updateUI);
    }

    /// <summary>
    /// Null when there is no view or no block editor control to ask for the language service.
    /// </summary>
    public virtual IOnlineInterlock OnlineInterlock
    {
      get
      {
        if (m_View != null && m_View.BlockEditorControlBase != null)
        {
          return m_View.BlockEditorControlBase.LanguageServiceContainer.GetLanguageService<IOnlineInterlock>();
        }
        else
        {
          return null;
        }
      }
    }

    #endregion

    #region IBreakpointLogic

    public IView ActualView
    {
      get { return m_View != null ? m_View.ActualView : null; }
    }

    /// <summary>
    /// Forwards to the lazily loaded breakpoint service, so reading it can trigger that load.
    /// </summary>
    public bool AreRunsAndStepsAvailable => BreakpointService.AreRunsAndStepsAvailable;

    /// <summary>
    /// Loaded once from the DlcManager and cached; it stays null and is retried on each read if the
    /// load does not yield an ICommandProcessor.
    /// </summary>
    public ICommandProcessor CommandProcessor
    {
      get
      {
        if (m_CommandProcessor == null)
        {
          m_CommandProcessor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
        }

        return m_CommandProcessor;
      }
    }

    /// <summary>
    /// Null while no breakpoint service could be obtained.
    /// </summary>
    public IBreakPoint[] BreakpointList => BreakpointService != null ? BreakpointService.BreakPointList : null;

    /// <summary>
    /// Gets the service instance for this context and Target, subscribes to its three events once
    /// per loaded instance, and seeds the halt address so a target that is already stopped shows
    /// its location at once.
    /// </summary>
    public IBreakpointService BreakpointService
    {
      get
      {
        if (m_BreakpointService == null)
        {
          if (m_WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.BreakpointService") is IBreakpointServiceBasic breakpointService)
          {
            m_BreakpointService = breakpointService.GetBreakpointService(m_WorkingContext, Target);
          }

          if (m_BreakpointService != null)
          {
            m_BreakpointService.DeviceStateChangedEvent += BreakpointLogic_DeviceStateChangedEvent;
            m_BreakpointService.BreakpointServiceResultAsync += BreakpointService_BreakpointServiceResultAsync;
            m_BreakpointService.BreakpointServiceStateChanged += BreakpointLogic_BreakpointServiceStateChanged;

            m_ActualHaltAddress = m_BreakpointService.ActualHaltAddress;
          }
        }

        return m_BreakpointService;
      }
    }

    public ICommandTarget EditorCommandTarget => BlockEditorLogicBase;

    /// <summary>
    /// Each of these three re-evaluates ProjectState on every read; in the Undef state all three
    /// are false.
    /// </summary>
    public bool IsHalted => ProjectState == ProjectState.Halt;

    public bool IsOffline => ProjectState == ProjectState.Offline;

    public bool IsOnline => ProjectState == ProjectState.Online;

    public bool IsSingleStepPossible => BreakpointService.IsSingleStepPossible;

    public bool IsRunToPossible => BreakpointService.IsRunToPossible;

    public virtual bool IsProgramStatusRunning => BlockEditorLogicBase.OnlineManager.IsProgramStatusRunning;

    /// <summary>
    /// Step into and step out are reported as always possible, whatever the device state.
    /// </summary>
    public bool IsStepIntoPossible => true;

    public bool IsStepOutPossible => true;

    /// <summary>
    /// Both the selection and SelectNextBreakpoint below go to the view without a null check, so
    /// SetView must come first.
    /// </summary>
    public IList<IBreakpointListItem> SelectedBreakpoints => m_View.SelectedBreakpoints;

    public BreakpointView View => m_View;

    public void SelectNextBreakpoint()
    {
      m_View.SelectNextBreakpoint();
    }

    public virtual void SetUpdateUiEnabled(ICommandUIUpdate updateUI, bool value)
    {
      updateUI.Enabled = value;
    }

    /// <summary>
    /// The icon ID is resolved through GetIconFromResource at the current DPI.
    /// </summary>
    public virtual void SetUpdateUiIcon(ICommandUIUpdate updateUI, string iconId)
    {
      updateUI.Icon = GetIconFromResource(iconId);
    }

    public void UpdateToolbar()
    {
      if (m_View != null)
      {
        m_View.UpdateToolbar();
      }
    }

    #endregion

    /// <summary>
    /// A null command or an ID with no registered handler gives null; otherwise the handler decides
    /// which service of type T it returns.
    /// </summary>
    public T GetService<T>(ICommand command = null) where T : class
    {
      if (command == null)
      {
        return default(T);
      }

      if (m_Commands.TryGetValue(command.CommandID, out var handler))
      {
        return handler.GetService<T>();
      }

      return default(T);
    }

    #region private functions

    private void ActualizeControl()
    {
      if (m_View != null)
      {
        m_View.ActualizeControl();
      }
    }

    /// <summary>
    /// The old halt item is redrawn first so its marker disappears; for example, halted at A then
    /// Stopped at B gives UpdateItem(A), then address B and UpdateItem(B), while a change to a
    /// running condition gives UpdateItem(A) and a null address.
    /// </summary>
    private void BreakpointLogic_DeviceStateChangedEvent(Condition condition)
    {
      m_View.UpdateItem(m_ActualHaltAddress);

      // The halt address is read from the service and redrawn while the device is Stopped. Any other
      // condition means there is no current halt location.
      if (condition != Condition.Stopped)
      {
        m_ActualHaltAddress = null;
      }
      else
      {
        m_ActualHaltAddress = m_BreakpointService.ActualHaltAddress;
        m_View.UpdateItem(m_ActualHaltAddress);
      }

      UpdateToolbar();

      ActualizeControl();
      UpdateRegistersPalette();
    }

    /// <summary>
    /// Null arguments and the result None are ignored; only RunTo with a breakpoint moves the halt
    /// address and redraws that item, and every other result just refreshes the toolbar and
    /// registers.
    /// </summary>
    private void BreakpointService_BreakpointServiceResultAsync(object sender, BreakpointServiceArgs args)
    {
      if (args != null && (args.Result != BreakpointServiceResult.None))
      {
        if (args.Result == BreakpointServiceResult.RunTo)
        {
          if (args.BreakPoint != null)
          {
            m_ActualHaltAddress = m_BreakpointService.ActualHaltAddress;

            var actualHaltItem = m_View.UpdateItem(m_ActualHaltAddress);
          }
        }

        UpdateToolbar();
        UpdateRegistersPalette();
      }
    }

    /// <summary>
    /// A service state change can alter which commands are enabled, so only the toolbar is
    /// refreshed.
    /// </summary>
    private void BreakpointLogic_BreakpointServiceStateChanged(object sender, System.EventArgs e)
    {
      UpdateToolbar();
    }

    /// <summary>
    /// Events that arrive before SetView are ignored; on disconnect the old halt item is redrawn
    /// before the address is cleared, so no stale marker remains.
    /// </summary>
    private void DebugDevice_ConnectionStateChanged(object sender, DeviceResultArgs args)
    {
      if (m_View == null)
      {
        return;
      }

      if (args.ConnectionState == ConnectionState.Disconnected)
      {
        m_View.UpdateItem(m_ActualHaltAddress);

        m_ActualHaltAddress = null;
      }

      UpdateToolbar();
      ActualizeControl();
      UpdateRegistersPalette();
    }

    /// <summary>
    /// The icon is requested at 16×16 logical pixels, converted to device size for the current DPI
    /// scaling.
    /// </summary>
    private Icon GetIconFromResource(string name)
    {
      return m_ImageResourceManager.Get(typeof(BreakpointView), name).Icon(
        DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16))
      );
    }

    #endregion

    #endregion
  }
}
