/*
 * Runs debug callbacks on a synchronizer's thread, but only while a callback scope is still alive,
 * and tracks the job ids it hands out. CreateJobId records each id obtained from the synchronizer,
 * ReleaseJobId drops it, and JobIds exposes what is still held. Invoke runs the delegate blocking
 * inside the scope. InvokeAsync posts a scope-guarded proxy to the synchronizer, then registers a
 * one-shot wait that calls EndInvoke and unregisters once the operation completes. The thread
 * synchronizer passed in must also be an ISynchronizer, because the casts assume it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using Siemens.Automation.Basics.Diagnostics;
    using Siemens.Automation.Basics.Online;
    using Siemens.Automation.Basics.Synchronizer;
    using OMSp_core_managed;

    internal class DebugSynchronizer : IDebugSynchronizeInvoke
                                        
    {

        private ISynchronizeInvoke m_ThreadSynchronizer;
        private ICallbackScope m_CallbackScope;
        /// <summary>
        /// Holds the ids that were handed out and not yet released; Remove drops only the first
        /// matching entry.
        /// </summary>
        private List<Int32> m_SynchronizerJobIds = new List<Int32>(); 

        public DebugSynchronizer(ISynchronizeInvoke threadSynchronizer, ICallbackScope callbackScope)
        {
            m_ThreadSynchronizer = threadSynchronizer;
            m_CallbackScope = callbackScope;
        }
  
        public Int32 CreateJobId()
        {
            Int32 id = ((ISynchronizer)m_ThreadSynchronizer).CreateJobId();
            m_SynchronizerJobIds.Add(id);
            return id;
        }

        public void ReleaseJobId(Int32 jobId)
        {
            m_SynchronizerJobIds.Remove(jobId);
        }

        public IEnumerable<Int32> JobIds
        {
            get
            {
                // Returns the live list rather than a copy, so callers see later additions and
                // removals.
                return m_SynchronizerJobIds;
            }
        }

        public bool InvokeRequired
        {
            get
            {
                return m_ThreadSynchronizer.InvokeRequired;
            }
        }

        public object Invoke(Delegate method, object[] args)
        {
            // The lambda fills this in; it stays null if the scope is no longer alive and the
            // delegate never runs.
            object returnObject = null;
            m_CallbackScope.ExecuteIfAlive(CallbackSynchronization.Blocking, () => { returnObject = method.DynamicInvoke(args); });
            return returnObject;
        }

        public void InvokeAsync(Delegate method, object[] args)
        {
            Delegate callbackProxy = CallbackProxy.Create(m_CallbackScope, method, CallbackSynchronization.Blocking);

            // Args is wrapped in a one-element array so that the proxy receives the whole argument
            // array as its single parameter.
            IAsyncResult operationResult = m_ThreadSynchronizer.BeginInvoke(callbackProxy, new object[] { args });
            RegisteredWaitHandle regWaitHandle = null;
            // The callback takes this lock too, so if the operation finishes before the
            // registration call returns, the callback waits until regWaitHandle is assigned.
            object registrationLock = new object();
            WaitOrTimerCallback executedOnCallback = delegate(object stateObject, bool timedOut)              
            {
                IAsyncResult stateOperation = stateObject as IAsyncResult;
                m_ThreadSynchronizer.EndInvoke(stateOperation);

                lock (registrationLock)
                {
                    if (regWaitHandle != null)
                    {
                        regWaitHandle.Unregister(stateOperation.AsyncWaitHandle);
                    }
                }
            };
            lock (registrationLock)
            {
                // A timeout of -1 waits with no limit, and true makes the callback fire only once.
                regWaitHandle = ((ISynchronizer)m_ThreadSynchronizer).RegisterWaitForSingleObject(operationResult.AsyncWaitHandle, new WaitOrTimerCallback(executedOnCallback), operationResult, -1, true); 
            }
        }

        /// <summary>
        /// Works like the other Invoke, but passes jobId to the scope, which ties the execution to
        /// that job.
        /// </summary>
        public object Invoke(Delegate method, object[] args,Int32 jobId)
        {
            object returnObject = null;
            m_CallbackScope.ExecuteIfAlive(CallbackSynchronization.Blocking, () => { returnObject = method.DynamicInvoke(args); },jobId);
            return returnObject;
        }   
    }
}
