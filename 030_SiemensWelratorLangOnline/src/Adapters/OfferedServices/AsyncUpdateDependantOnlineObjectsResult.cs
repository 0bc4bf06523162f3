using System;
using System.Threading;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.Adapters.OfferedServices
{
  /// <summary>
  /// The asynchronous result of updating the online objects of a target: complete once the service called OnCompleted,
  /// with the error state it reported; the caller's callback is told then.
  /// </summary>
  internal sealed class AsyncUpdateDependantOnlineObjectsResult : IAsyncResult
  {
    private readonly AsyncCallback m_Callback;
    private readonly ManualResetEvent m_Completed = new ManualResetEvent(false);

    public AsyncUpdateDependantOnlineObjectsResult(AsyncCallback callback, object state)
    {
      m_Callback = callback;
      AsyncState = state;
      ErrorState = OnlineErrorState.NoOnlineInformation;
    }

    /// <summary>
    /// The error state of the update; NoOnlineInformation until it completed.
    /// </summary>
    public OnlineErrorState ErrorState { get; private set; }

    public object AsyncState { get; }

    public WaitHandle AsyncWaitHandle => m_Completed;

    public bool CompletedSynchronously => false;

    public bool IsCompleted { get; private set; }

    public void OnCompleted(OnlineErrorState errorState)
    {
      ErrorState = errorState;
      IsCompleted = true;
      m_Completed.Set();
      m_Callback?.Invoke(this);
    }
  }
}
