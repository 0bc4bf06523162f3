/*
 * Implements several editor interfaces by forwarding every member to a service looked up through
 * the base ToolWindowProxy's GetService. Each target is held in its own field, which its property
 * passes by reference to LazyValue.Get together with the matching lookup. Each member checks its
 * target for null first. Without a target, void members and setters do nothing, bool members
 * return false, and the others return null, NotHandled or NoInformation.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
  using System.Drawing;

  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.FrameApplication;
  using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// Forwards all calls to the monitoring structures tool window.
  /// </summary>
  internal class MonitoringStructuresProxy : ToolWindowProxy, IMonitoringStructureProxy, IMonitoringStructures, ICommandTarget, IDebugBlock, IChangeDisplayFormat
  {
    IMonitoringStructures m_MonitoringStructures;

    ICommandTarget m_CommandTarget;

    IDebugBlock m_DebugBlock;

    IChangeDisplayFormat m_ChangeDisplayFormat;

    /// <summary>
    /// Every IMonitoringStructures member below reads this property, so the null checks and the
    /// forwarding both go through LazyValue.Get with the same field.
    /// </summary>
    IMonitoringStructures MonitoringStructures
    {
      get { return LazyValue.Get(ref m_MonitoringStructures, this.GetService<IMonitoringStructures>); }
    }

    ICommandTarget CommandTarget
    {
      // The lookup asks for the CommandDispatcher service rather than ICommandTarget, and the
      // explicit type argument lets that result be stored in the ICommandTarget field.
      get { return LazyValue.Get<ICommandTarget>(ref m_CommandTarget, this.GetService<CommandDispatcher>); }
    }

    IDebugBlock DebugBlock
    {
      get { return LazyValue.Get(ref m_DebugBlock, this.GetService<IDebugBlock>); }
    }

    IChangeDisplayFormat ChangeDisplayFormat
    {
      get
      {
        return LazyValue.Get(ref m_ChangeDisplayFormat, GetService<IChangeDisplayFormat>);
      }
    }

    public MonitoringStructuresProxy(IToolWindowService toolWindowService, string toolWindowId)
      : base(toolWindowService, toolWindowId)
    { }

    #region IMonitoringStructureProxy

    public ILanguageServiceProvider LanguageServiceProvider
    {
      get
      {
        // A caller can't tell a missing service apart from a service whose provider is null,
        // because both give null here.
        return MonitoringStructures != null ? MonitoringStructures.LanguageServiceProvider : null;
      }

      set
      {
        if (MonitoringStructures != null)
          MonitoringStructures.LanguageServiceProvider = value;
      }
    }

    #endregion

    /// <summary>
    /// This is an explicit interface implementation, so it can only be called through an
    /// IMonitoringStructures reference and not on the proxy type itself.
    /// </summary>
    void IMonitoringStructures.SetSelection(object primarySelection)
    {
      if (MonitoringStructures != null)
        MonitoringStructures.SetSelection(primarySelection);
    }

    #region IMonitoringStructures
    public IEditorMonitoringStructuresSupport EditorSupport
    {
      get { return MonitoringStructures != null ? MonitoringStructures.EditorSupport : null; }
      set 
      {
        if (MonitoringStructures != null)
          MonitoringStructures.EditorSupport = value;  
      }
    }
    #endregion

    #region ICommandTarget

    public bool IsResponsible(ICommand command)
    {
      // The && short-circuits, so without a target the command is reported as not handled here and
      // is never forwarded.
      return CommandTarget != null && CommandTarget.IsResponsible(command);
    }

    public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
    {
      return CommandTarget != null && CommandTarget.UpdateCommandUI(command, updateUi);
    }

    public CommandResult Execute(ICommand command)
    {
      // Without a target this returns NotHandled() instead of null, so callers always get a
      // CommandResult.
      return CommandTarget != null ? CommandTarget.Execute(command) : CommandResults.NotHandled();
    }

    public TargetUndoBehavior GetUndoBehavior(ICommand command)
    {
      return CommandTarget != null ? CommandTarget.GetUndoBehavior(command) : TargetUndoBehavior.NoInformation;
    }

    public string CreateMacro(ICommand command)
    {
      return CommandTarget != null ? CommandTarget.CreateMacro(command) : null;
    }

    /// <summary>
    /// An out parameter must be assigned on every path, so the else branch sets all three
    /// descriptions to null.
    /// </summary>
    public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
      if (CommandTarget != null)
        CommandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
      else
        simpleDescription = detailedDescription = tooltipText = null;
    }

    #endregion ICommandTarget

    #region IDebugBlock

    bool IDebugBlock.DebugMode
    {
      get { return DebugBlock != null && DebugBlock.DebugMode; }
      set
      {
        if (DebugBlock != null)
          DebugBlock.DebugMode = value;
      }
    }

    /// <summary>
    /// The handler is attached straight to the underlying debug block and the proxy keeps no copy.
    /// If no debug block is available when add runs, the subscription is silently lost. A later
    /// remove does nothing in that case.
    /// </summary>
    event JobUpdateHandler IDebugBlock.RequestJobUpdate
    {
      add
      {
        if (DebugBlock != null)
          DebugBlock.RequestJobUpdate += value;
      }

      remove
      {
        if (DebugBlock != null)
          DebugBlock.RequestJobUpdate -= value;
      }
    }

    event RegisterUpdateHandler IDebugBlock.UpdateRegisterDebugValues
    {
      add
      {
        if (DebugBlock != null)
          DebugBlock.UpdateRegisterDebugValues += value;
      }

      remove
      {
        if (DebugBlock != null)
          DebugBlock.UpdateRegisterDebugValues -= value;
      }
    }

    /// <summary>
    /// This overload handles one UID and the next handles an array of UIDs. Both return false when
    /// there is no debug block, the same result as a failed fill.
    /// </summary>
    bool IDebugBlock.FillJob(IDebugJob job, Rectangle screenRectangle, int UID)
    {
      return DebugBlock != null && DebugBlock.FillJob(job, screenRectangle, UID);
    }

    bool IDebugBlock.FillJob(IDebugJob job, Rectangle screenRectangle, int[] UIDs)
    {
      return DebugBlock != null && DebugBlock.FillJob(job, screenRectangle, UIDs);
    }

    void IDebugBlock.Update()
    {
      if (DebugBlock != null)
        DebugBlock.Update();
    }

    void IDebugBlock.Cleanup()
    {
      if (DebugBlock != null)
        DebugBlock.Cleanup();
    }

    bool IDebugBlock.OnlineMode
    {
      get { return DebugBlock != null && DebugBlock.OnlineMode; }
      set
      {
        if (DebugBlock != null)
          DebugBlock.OnlineMode = value;
      }
    }

    void IDebugBlock.UpdateForcedIdents(int[] UIDs)
    {
      if (DebugBlock != null)
        DebugBlock.UpdateForcedIdents(UIDs);
    }

    #endregion

    #region IChangeDisplayFormat Members

    void IChangeDisplayFormat.ChangeDisplayFormat(DebugValueUserFormat displayFormat)
    {
      // The null-conditional call follows the same rule as the explicit null checks elsewhere:
      // with no service, the display format change is ignored.
      ChangeDisplayFormat?.ChangeDisplayFormat(displayFormat);
    }

    #endregion
  }
}
