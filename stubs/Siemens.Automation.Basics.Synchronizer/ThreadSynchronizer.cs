// Stands in for the host framework's thread synchronizer (the DLC Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer):
// the framework runs a delegate handed to it on its UI thread; the start has no other thread for it, so each delegate runs
// at once on the calling thread, and the result of a begun call is complete when BeginInvoke returns. A DLC of the
// framework, as the safety parts' service containers load it.
using System;
using System.ComponentModel;
using System.Threading;
using Siemens.Automation.Basics;

namespace Siemens.Automation.Basics.Synchronizer
{
    [DlcServiceId("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer")]
    public sealed class ThreadSynchronizer : ISynchronizeInvoke, IDlc
    {
        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach() => WorkingContext = null;

        /// <summary>The start keeps one synchronizer.</summary>
        public IDlc Clone(IWorkingContext workingContext) => this;

        public bool InvokeRequired => false;

        public IAsyncResult BeginInvoke(Delegate method, object[] args) => new CompletedCall(Invoke(method, args));

        public object EndInvoke(IAsyncResult result) => ((CompletedCall)result).Result;

        public object Invoke(Delegate method, object[] args) => method.DynamicInvoke(args);

        /// <summary>A call that ran to its end when it was begun.</summary>
        sealed class CompletedCall : IAsyncResult
        {
            public CompletedCall(object result) => Result = result;

            public object Result { get; }

            public bool IsCompleted => true;

            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);

            public object AsyncState => null;

            public bool CompletedSynchronously => true;
        }
    }
}
