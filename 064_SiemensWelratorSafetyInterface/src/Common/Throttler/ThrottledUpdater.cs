namespace Siemens.Welrator.Safety.Interface.Common.Throttler {
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using System.ComponentModel;

  /// <inheritdoc />
  public class ThrottledUpdater : IThrottledUpdater {
    private readonly ISynchronizeInvoke m_SynchronizeInvoke;
    private readonly Action m_FunctionToThrottle;

    private const int DelayTime = 500;
    private const int RetryTime = 5000;
    private const int HasPendingupdate = 2;
    private const int NoPendingupdate = 1;
    private const int ERROR_NOT_ENOUGH_QUOTA = 1816;


    private Action CallBack {
      get { return CallBackCall; }
    }

    private int m_PendingUpdate = NoPendingupdate;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="synchronizeInvoke">To be able to create windows in the correct thread.</param>
    /// <param name="functionToThrottle">This action will be performed throttled.</param>
    public ThrottledUpdater(ISynchronizeInvoke synchronizeInvoke, Action functionToThrottle) {
      if (synchronizeInvoke == null) {
        throw new ArgumentNullException("synchronizeInvoke");
      }
      if (functionToThrottle == null) {
        throw new ArgumentNullException("functionToThrottle");
      }
      m_SynchronizeInvoke = synchronizeInvoke;
      m_FunctionToThrottle = functionToThrottle;
    }

    /// <summary>
    /// Immediate return.
    /// Either starts a task for throttled update or registers pending update so the task performs an update when it has resumed.
    /// </summary>
    public void UpdateThrottled() {
      // Only the caller that flips the flag from "none" to "pending" starts a task; later calls
      // before the callback runs just leave the flag set, so a burst collapses into one update.
      if (Interlocked.Exchange(ref m_PendingUpdate, HasPendingupdate) == HasPendingupdate) {
        //There already ist a running task with an update:
        return;
      }
      StartDelay();
    }

    private void StartDelay() {
      Task.Run(
        () => {
          // Waiting DelayTime (500 ms) lets further calls within that window join the same update.
          Thread.Sleep(DelayTime);
          while (true) {
            try {
              m_SynchronizeInvoke.Invoke(CallBack,null);
            }
            catch (Win32Exception e) {
              // Error 1816 means the UI thread's message quota is exhausted; the invoke is retried
              // every 5000 ms until it goes through. Any other Win32 error ends the background
              // task.
              if (e.NativeErrorCode == ERROR_NOT_ENOUGH_QUOTA) {
                Thread.Sleep(RetryTime);
                continue;
              }
              throw;
            }
            break;
          }
        }
        );
    }

    private void CallBackCall() {
      // The flag is cleared before the action runs, so a call arriving during the update schedules
      // a fresh one instead of being lost.
      Interlocked.Exchange(ref m_PendingUpdate, NoPendingupdate);
      m_FunctionToThrottle();
    }
  }
}
