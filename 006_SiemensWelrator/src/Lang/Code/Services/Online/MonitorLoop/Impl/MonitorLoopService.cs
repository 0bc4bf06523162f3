using System;

namespace Siemens.Welrator.Lang.Code.Services.Online.MonitorLoop.Impl
{
  /// <summary>
  /// Represents a MonitorLoop service.
  /// </summary>
  internal class MonitorLoopService : PlcLanguages.BlockEditorFrame.IMonitorLoopService
  {
    /// <summary>
    /// Loop monitoring starts disabled, and the feedback message starts enabled.
    /// SetInitializeStates restores both defaults.
    /// </summary>
    private bool m_MonitorLoop;
    private bool m_ShouldFeedbackMessageShown;

    /// <summary>
    /// Event is fired when the IsLoopMonitoringEnabled changed.
    /// </summary>
    public event EventHandler LoopMonitoringEnabledChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="MonitorLoopService"/> class.
    /// </summary>
    internal MonitorLoopService()
    {
      SetInitializeStates();
    }

    /// <summary>
    /// Gets a value indicating whether the MonitorLoop is supported.
    /// </summary>
    public bool IsDisablingSupported
    {
      get { return true; }
    }

    /// <summary>
    /// Gets a value indicating whether the loop monitoring is enabled.
    /// </summary>
    public bool IsLoopMonitoringEnabled
    {
      get
      {
        return m_MonitorLoop;
      }

      set
      {
        // The event fires only on an actual change, so setting the same value twice raises no
        // notification.
        if (value != m_MonitorLoop)
        {
          m_MonitorLoop = value;

          OnLoopMonitoringEnabledChanged();
        }
      }
    }

    /// <summary>
    /// Gets a value indicating  whether the message about changed IsLoopMonitoringEnabled should be shown if the changing is because of something new download.
    /// </summary>
    public bool ShouldFeedbackMessageShown
    {
      get
      {
        return m_ShouldFeedbackMessageShown;
      }

      set
      {
        m_ShouldFeedbackMessageShown = value;
      }
    }

    /// <summary>
    /// Method sets the intitialize states in the object.
    /// </summary>
    public void SetInitializeStates()
    {
      // Resetting assigns the fields directly, so LoopMonitoringEnabledChanged is not raised even
      // when monitoring was enabled before.
      m_ShouldFeedbackMessageShown = true;
      m_MonitorLoop = false;
    }

    /// <summary>
    /// Raises the LoopMonitoringEnabledChanged event.
    /// </summary>
    private void OnLoopMonitoringEnabledChanged()
    {
      // Copying the handler through the null-conditional operator avoids invoking a delegate that
      // has no subscribers.
      LoopMonitoringEnabledChanged?.Invoke(this, new EventArgs());
    }
  }
}
