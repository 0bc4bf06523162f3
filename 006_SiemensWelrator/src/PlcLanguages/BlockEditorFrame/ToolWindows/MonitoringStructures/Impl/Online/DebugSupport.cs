/*
 * Bridges the PLC debug engine, which calls IDebugBlock, and the structure monitoring view, which
 * uses IDebugSupport, by turning engine calls into events. When the engine asks for a watch job to
 * be filled, FillJob raises the cancellable PreparingJob and then PrepareJob, whose handlers add
 * entries and report whether the job is full. Update and Cleanup from the engine become the
 * ValuesUpdated and Cleanup events. Turning DebugMode on fetches the structure monitoring supplier
 * and the loop service from the language service provider, and turning it off drops them.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
  /// <summary>
  /// Adapter for the debug interface.
  /// </summary>
  internal class DebugSupport : IDebugBlock, IDebugSupport
  {
    #region Private/Internal methods ******************************************

    #region OnRequestJobUpdate /////////////////////////////////////////////////

    /// <summary>
    /// Raised with null arguments whenever a ValuesUpdated subscriber is added or removed; the
    /// engine reaches it through IDebugBlock.RequestJobUpdate.
    /// </summary>
    private event JobUpdateHandler RequestJobUpdate;

    private void OnRequestJobUpdate()
    {
      if (RequestJobUpdate != null)
        RequestJobUpdate(this, null);
    } // OnRequestJobUpdate()

    #endregion

    #region OnValuesUpdated ////////////////////////////////////////////////

    private event EventHandler ValuesUpdatedInternal;

    private void OnValuesUpdated(EventArgs e)
    {
      if (ValuesUpdatedInternal != null)
        ValuesUpdatedInternal(this, e);
    } // OnValuesUpdated()

    #endregion

    #region OnPreparingJob ////////////////////////////////////////////////////

    private void OnPreparingJob(CancelEventArgs e)
    {
      if (PreparingJob != null)
      {
        PreparingJob(this, e);
      }
    }

    #endregion

    #region OnCleanup ///////////////////////////////////////////////////////

    private void OnCleanup(EventArgs e)
    {
      if (Cleanup != null)
      {
        Cleanup(this, e);
      }
    }

    #endregion

    #region PrepareJob /////////////////////////////////////////////////////

    private void OnPrepareJob(DebugWatchJobEventArgs e)
    {
      if (PrepareJob != null)
      {
        PrepareJob(this, e);
      }
    }

    #endregion

    #region OnDebugModeChanged /////////////////////////////////////////////////

    private void OnDebugModeChanged(EventArgs e)
    {
      if (DebugModeChanged != null)
      {
        DebugModeChanged(this, e);
      }
    }

    #endregion

    #endregion


    #region Private fields ****************************************************

    private readonly ILanguageServiceProvider m_LanguageServiceProvider;
    private readonly IEditorMonitoringStructuresSupportProvider m_EditorSupportProvider;
    /// <summary>
    /// Backs DebugMode; the supplier and the loop service below are non-null only while it is true
    /// and the language services provide them.
    /// </summary>
    private bool m_DebugMode;
    private IStructureMonitoringSupplier m_StructureMonitoringSupplier;
    private IMonitorLoopService m_MonitorLoopService;

    #endregion

    #region Construction and Destruction **************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugSupport"/> class.
    /// </summary>
    /// <param name="languageServiceProvider">The language service provider.</param>
    /// <param name="editorSupportProvider">The editor support provider.</param>
    public DebugSupport(ILanguageServiceProvider languageServiceProvider, IEditorMonitoringStructuresSupportProvider editorSupportProvider)
    {
      if (languageServiceProvider == null)
        throw new ArgumentNullException("languageServiceProvider");
      if (editorSupportProvider == null)
        throw new ArgumentNullException("editorSupportProvider");

      m_LanguageServiceProvider = languageServiceProvider;
      m_EditorSupportProvider = editorSupportProvider;
    }

    #endregion

    #region DebugSupport Members

    /// <summary>
    /// Gets or sets the collection of the structure's elements.
    /// </summary>
    public Siemens.Automation.Basics.Browsing.IBrowsableCollection Collection
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the "debug mode" is enabled.
    /// </summary>
    public bool DebugMode
    {
      get
      {
        return m_DebugMode;
      }

      set
      {
        // Order matters: the supplier and loop service are refreshed before DebugModeChanged
        // fires, so handlers already see the new state. Assigning the same value again still
        // fetches both services again and raises the event.
        m_DebugMode = value;
        SwitchDebugMode();
        OnDebugModeChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets a value indicating whether debug monitoring of consistent loops is enabled.
    /// </summary>
    public bool IsLoopMonitoringEnabled
    {
      // True unless a loop service exists, supports disabling and reports monitoring as disabled.
      // Example: with debug mode off the service is null, so the result is true.
      get { return (m_MonitorLoopService == null || !m_MonitorLoopService.IsDisablingSupported || m_MonitorLoopService.IsLoopMonitoringEnabled); }
    }

    /// <summary>
    /// Gets the core object of the code block data of the associated PLC block.
    /// </summary>
    public ICoreObject CodeBlockCoreObject
    {
      get
      {
        // The as cast yields null when the returned service is not an ICoreObject.
        return m_LanguageServiceProvider?.GetLanguageService("CodeBlockData") as ICoreObject;
      }
    }

    /// <summary>
    /// Returns if the element at given net id and u-id is inside a consistent loop.
    /// </summary>
    /// <param name="netId">The element's net id.</param>
    /// <param name="uId">The element's u-id.</param>
    /// <returns>True if the element is inside a consistent loop, false otherwise.</returns>
    public bool IsElementInLoop(int netId, int uId)
    {
      IEditorMonitoringStructuresSupport editorSupport = m_EditorSupportProvider.EditorSupport;
      // False when the editor currently offers no monitoring support.
      return editorSupport != null && editorSupport.IsElementInLoop(netId, uId);
    }

    #endregion

    #region IDebugBlock Members

    bool IDebugBlock.DebugMode
    {
      get { return DebugMode; }
      set { DebugMode = value; }
    }

    event JobUpdateHandler IDebugBlock.RequestJobUpdate
    {
      add { RequestJobUpdate += value; }
      remove { RequestJobUpdate -= value; }
    }

    /// <summary>
    /// Register debug values are not supported: handlers are discarded and never called.
    /// </summary>
    event RegisterUpdateHandler IDebugBlock.UpdateRegisterDebugValues
    {
      add { }
      remove { }
    }

    /// <summary>
    /// Both overloads ignore the screen rectangle and the UIDs, so every fill request goes through
    /// the same event sequence.
    /// </summary>
    bool IDebugBlock.FillJob(IDebugJob job, System.Drawing.Rectangle screenRectangle, int UID)
    {
      return FillJob(job);
    }

    bool IDebugBlock.FillJob(IDebugJob job, System.Drawing.Rectangle screenRectangle, int[] UIDs)
    {
      return FillJob(job);
    }

    void IDebugBlock.Update()
    {
      OnValuesUpdated(EventArgs.Empty);
    }

    void IDebugBlock.Cleanup()
    {
      OnCleanup(EventArgs.Empty);
    }

    /// <summary>
    /// Always reports false, and assignments from the engine are ignored.
    /// </summary>
    bool IDebugBlock.OnlineMode
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    void IDebugBlock.UpdateForcedIdents(int[] UIDs)
    {
      // nothing to do.
    }

    #endregion

    #region IDebugSupport Members

    public event EventHandler ValuesUpdated
    {
      add 
      {
        ValuesUpdatedInternal += value;
        // Each subscribe and unsubscribe raises RequestJobUpdate, even when the same handler is
        // added twice or a handler that was never added is removed.
        OnRequestJobUpdate();
      }
      remove 
      {
        ValuesUpdatedInternal -= value;
        OnRequestJobUpdate();
      }
    }

    public IStructureMonitoringSupplier StructureMonitoringSupplier
    {
      get
      {
        return m_StructureMonitoringSupplier;
      }
    }

    public event CancelEventHandler PreparingJob;

    #endregion

    #region private methods

    /// <summary>
    /// Returns the Cancel flag as the PreparingJob handlers left it; with no handlers it stays
    /// false.
    /// </summary>
    private bool CancelPrepareJob()
    {
      CancelEventArgs cancelEventArgs = new CancelEventArgs();
      OnPreparingJob(cancelEventArgs);
      return cancelEventArgs.Cancel;
    }

    /// <summary>
    /// The result tells the engine whether to go on filling. It is true when the job is not a watch
    /// job, when preparation was cancelled, or when the handlers left room in the job. It is false
    /// only when a PrepareJob handler set IsJobFull.
    /// </summary>
    private bool FillJob(IDebugJob job)
    {
      IDebugWatchJob watchJob = job as IDebugWatchJob;
      if (watchJob == null)
      {
        return true;
      }

      if (CancelPrepareJob())
      {
        return true;  // fill with next job
      }

      DebugWatchJobEventArgs watchJobEventArgs = new DebugWatchJobEventArgs(watchJob);
      OnPrepareJob(watchJobEventArgs);
      // Example: with no PrepareJob handlers, IsJobFull stays false, so the method returns true.
      return (!watchJobEventArgs.IsJobFull);
    }

    private void SwitchDebugMode()
    {
      if (m_DebugMode)
      {
        // GetStructureMonitoringSupplier returns null when there is no IMonitoringContext service,
        // so the supplier can be null even in debug mode.
        m_StructureMonitoringSupplier = GetStructureMonitoringSupplier();
        m_MonitorLoopService = GetMonitorLoopService();
      }
      else
      {
        m_StructureMonitoringSupplier = null;
        m_MonitorLoopService = null;
      }
    }

    public event EventHandler<DebugWatchJobEventArgs> PrepareJob;

    public event EventHandler Cleanup;

    private IStructureMonitoringSupplier GetStructureMonitoringSupplier()
    {
      IMonitoringContext monitoringContext = m_LanguageServiceProvider.GetLanguageService<IMonitoringContext>();
      if (monitoringContext == null)
      {
        return null;
      }

      return monitoringContext.GetStructureMonitoringSupplier();
    }

    private IMonitorLoopService GetMonitorLoopService()
    {
      return m_LanguageServiceProvider.GetLanguageService<IMonitorLoopService>();
    }

    public event EventHandler DebugModeChanged;

    #endregion
  }
}
