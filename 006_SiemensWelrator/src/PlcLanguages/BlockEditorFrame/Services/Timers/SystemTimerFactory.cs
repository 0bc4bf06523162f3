using System;
using System.ComponentModel;
using Siemens.Automation.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers
{
  /// <summary>
  /// Imlpementation of the <see cref="ITimerFactory"/> interface using <see cref="System.Timers.Timer"/>.
  /// </summary>
  sealed class SystemTimerFactory : ITimerFactory
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SystemTimerFactory"/>.
    /// </summary>
    /// <param name="synchronizeInvoke">
    /// Synchronize the timer elapsed events to this <see cref="ISynchronizeInvoke"/>.
    /// <remarks>
    /// If the synchronization is not required, pass null.
    /// </remarks>
    /// </param>
    public SystemTimerFactory(ISynchronizeInvoke synchronizeInvoke = null)
    {
      m_SynchronizeInvoke = synchronizeInvoke;
    }

    /// <summary>
    /// Creates an one-shot timer.
    /// </summary>
    /// <param name="interval">Sets the time in which the timer will raise the <see cref="ITimer.Elapsed" /> event from the moment the <see cref="ITimer.Start" /> method is called. Needs to be non-negative value.</param>
    /// <returns>An instance of a one-shot timer.</returns>
    /// <remarks>
    /// The timer raises the <see cref="ITimer.Elapsed" /> only once. After subscribing to the <see cref="ITimer.Elapsed" /> event, the <see cref="ITimer.Start" /> method needs to be called to start the timer.
    /// </remarks>
    ITimer ITimerFactory.CreateOneShotTimer(TimeSpan interval)
    {
      // The interval is passed in milliseconds; for example 1.5 s becomes 1500. A negative span
      // makes the timer constructor throw.
      var timer = new SystemTimer(interval.TotalMilliseconds, autoReset: false, synchronizer: m_SynchronizeInvoke);
      return timer;
    }

    /// <summary>
    /// <see cref="System.Timers.Timer"/> based implementation of the <see cref="ITimer"/>,
    /// which is an abstraction of a time-based timer.
    /// </summary>
    private sealed class SystemTimer: ITimer, IDisposable
    {
      /// <summary>
      /// Creates a new instance of the timer.
      /// </summary>
      /// <param name="interval">The interval for the timer in milliseconds.</param>
      /// <param name="autoReset"> Determines whether the timer will raise the elapsed event once (<c>false</c>) or repeatedly (<c>true</c>). </param>
      /// <param name="synchronizer">Synchronize the timer elapsed events to this synchronizer.</param>
      public SystemTimer(double interval, bool autoReset, ISynchronizeInvoke synchronizer)
      {
        this.m_Timer = new System.Timers.Timer(interval)
        {
          AutoReset = autoReset
        };
        // With a synchronizer, Elapsed is marshalled to its thread; otherwise it is raised on a
        // thread-pool thread.
        if (synchronizer != null)
        {
          this.m_Timer.SynchronizingObject = synchronizer;
        }
      }

      /// <inheritdoc/>
      event EventHandler ITimer.Elapsed
      {
        add
        {
          // The handler is subscribed to the underlying timer only while at least one subscriber
          // exists, and is removed when the last one leaves.
          if (ElapsedInternal == null) // ElapsedInternal is created lazily
          {
            m_Timer.Elapsed += this.TimerElapsed;
          }

          this.ElapsedInternal += value;
        }
        remove
        {
          this.ElapsedInternal -= value;
          if (ElapsedInternal == null)
          {
            m_Timer.Elapsed -= this.TimerElapsed;
          }
        }
      }

      /// <inheritdoc/>
      void ITimer.Start()
      {
        m_Timer.Start();
      }

      /// <inheritdoc/>
      void ITimer.Stop()
      {
        m_Timer.Stop();
      }

      /// <inheritdoc/>
      void IDisposable.Dispose()
      {
        // Disposing stops the timer; it can no longer be started.
        m_Timer.Dispose();
      }

      private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
      {
        // Raised with this wrapper as sender, so callers never see the System.Timers.Timer.
        this.ElapsedInternal?.Invoke(this, EventArgs.Empty);
      }

      // Internal event is used to prevent exposing underlying timer and its Elapsed event handler to this interface's users.
      // With an external Elapsed event, user could create multiple instances of the ITimer interface with the same underlying Elapsed event handler.
      // Or user could raise the Elapsed event, according to msdn, it's not recommended.
      private event EventHandler ElapsedInternal;
      private readonly System.Timers.Timer m_Timer;
    }

    private readonly ISynchronizeInvoke m_SynchronizeInvoke;
  }
}
