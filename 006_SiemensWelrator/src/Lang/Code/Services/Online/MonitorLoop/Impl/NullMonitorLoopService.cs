using System;

using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Code.Services.Online.MonitorLoop.Impl
{
  /// <summary>
  /// Represents a read/write MonitorLoop service without the ability to monitor loops.
  /// </summary>
  internal class NullMonitorLoopService : PlcLanguages.BlockEditorFrame.IMonitorLoopService
  {
    static NullMonitorLoopService s_NullMonitorLoopService;

    /// <summary>
    /// Gets the singleton instance.
    /// </summary>
#pragma warning disable CA1500 // Der Variablenname "s_NullMonitorLoopService" soll sich von der folgenden Variablen unterscheiden: "NullMonitorLoopService"
    public static NullMonitorLoopService Instance
#pragma warning restore CA1500
    {
      get
      {
        return LazyValue.Get(ref s_NullMonitorLoopService, () => new NullMonitorLoopService());
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NullMonitorLoopService"/> class.
    /// </summary>
    private NullMonitorLoopService()
    {
    }

    /// <summary>
    /// Gets a value indicating whether the MonitorLoop is supported.
    /// </summary>
    public bool IsDisablingSupported
    {
      // This returns false so that callers know the enabled flag cannot be switched off here.
      get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether the loop monitoring is enabled.
    /// </summary>
    public bool IsLoopMonitoringEnabled
    {
      get
      {
        // Monitoring always reports as enabled, and the setter below ignores the value, so the
        // state never changes.
        return true;
      }

      set
      {
      }
    }

    /// <summary>
    /// Gets a value indicating  whether the message about changed isLoopMonitoringEnabled should be shown if the changing is because of something new download.
    /// </summary>
#pragma warning disable CA1061 /* implicit interface support */
    public bool ShouldFeedbackMessageShown
    {
      get
      {
        // This always returns false, so no feedback message is shown for this service.
        return false;
      }

      set
      {
      }
    }
#pragma warning restore CA1061

    /// <summary>
    /// Event is fired when the IsLoopMonitoringEnabled changed.
    /// </summary>
#pragma warning disable CA1061 /* should build event config instance */
    public event EventHandler LoopMonitoringEnabledChanged
    {
      // Handlers are discarded because the state never changes, so nothing is kept and nothing is
      // raised.
      add
      {
      }

      remove
      {
      }
    }
#pragma warning restore CA1061 
  }
}
