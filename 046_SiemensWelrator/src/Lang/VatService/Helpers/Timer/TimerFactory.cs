namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.Online;

    /// <summary>
    /// Creates instances of <see cref="IAsyncSingleshotTimer" /> and <see cref="ISynchronizedSingleshotTimer" />
    ///
    /// </summary>
    internal class TimerFactory : ITimerFactory
    {
        /// <inheritdoc/>
        public TimerFactory(ICallbackScope callbackScopeForSynchronizedTimers)
        {
            // May be null. Only CreateSynchronizedSingleshotTimer needs it.
            CallbackScope = callbackScopeForSynchronizedTimers;
        }

        #region ITimerFactory Members

        /// <inheritdoc />
        public IAsyncSingleshotTimer CreateAsyncSingleshotTimer()
        {
            // Each async timer gets its own threading timer, so timers never share state.
            var threadingTimer = new SingleshotThreadingTimer();
            var jobBarrierUnlocker = new AsyncSingleshotTimer(threadingTimer);
            return jobBarrierUnlocker;
        }

        /// <inheritdoc />
        public ISynchronizedSingleshotTimer CreateSynchronizedSingleshotTimer()
        {
            if (CallbackScope is null)
            {
                throw new NotSupportedException("Creating a SynchronizedTimer instance is only possible if a ICallbackScope object is available for thread synchronization.");
            }

            var asyncTimer = CreateAsyncSingleshotTimer();
            var synchronizedTimer = new SynchronizedSingleshotTimer(asyncTimer, CallbackScope);

            return synchronizedTimer;
        }

        #endregion

        /// <summary>
        /// Gets the callback scope.
        /// </summary>
        private ICallbackScope CallbackScope { get; }

        /// <summary>
        /// Implements a singleshot timer with controllable tick period that does not drive any events.
        /// </summary>
        private class SingleshotThreadingTimer : ISingleshotThreadingTimer, IDisposable
        {
            /// <summary>
            /// Holds the singleshot timer for triggering the <see cref="Expired"/> event.
            /// </summary>
            private System.Threading.Timer m_Timer;
            /// <summary>
            /// Mirrors whether m_Timer is set. It is cleared together with it in Stop.
            /// </summary>
            private bool m_Enabled;
            /// <summary>
            /// Guards the timer state against concurrent access from callers and timer callbacks.
            /// </summary>
            private readonly object m_Lock = new object();
            /// <summary>
            /// Identifies the current start; a callback whose state differs belongs to an earlier start.
            /// </summary>
            private Tuple<object> m_State;
            
            #region ISingleShotThreadingTimer Members

            /// <inheritdoc/>
            public bool Enabled
            {
                get
                {
                    lock (m_Lock)
                    {
                        return m_Enabled;
                    }
                }
            }

            /// <inheritdoc/>
            public event System.Threading.TimerCallback Expired;

            /// <inheritdoc/>
            public void Start(long period, object cookie)
            {
                lock (m_Lock)
                {
                    if (m_Timer is null)
                    {
                        m_Enabled = true;
                        // The due time is the period, and the infinite repeat interval makes the timer
                        // fire once. The cookie is handed back to the callback.
                        m_State = Tuple.Create(cookie);
                        m_Timer = new System.Threading.Timer(OnTimerExpired, m_State, period, System.Threading.Timeout.Infinite);
                    }
                    else
                    {
                        // A running timer must be stopped before it is started again.
                        // AsyncSingleshotTimer always calls Stop before restarting.
                        throw new InvalidOperationException("the timer is already started!");
                    }
                }
            }

            /// <inheritdoc/>
            public void Stop()
            {
                lock (m_Lock)
                {
                    m_State = null;
                    if (m_Timer != null)
                    {
                        // A callback that has already been queued may still run after Dispose. The
                        // state check in OnTimerExpired discards it.
                        m_Timer.Dispose();
                        m_Timer = null;
                        m_Enabled = false;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Signals elapsing of the timer.
            /// </summary>
            private void OnTimerExpired(object cookie)
            {
                // Stopping first puts the timer back in its initial state, so handlers can call
                // Start without getting the exception above.
                var state = (Tuple<object>)cookie;
                lock (m_Lock)
                {
                    if (!ReferenceEquals(state, m_State))
                    {
                        return;
                    }

                    Stop();
                }

                // The handler list is copied so that a concurrent unsubscribe cannot null it
                // between the check and the invoke.
                var callback = Expired;
                callback?.Invoke(state.Item1);
            }

            #region IDisposable Members
            /// <summary>
            /// Releases all resources of the current instance.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases all resources of the current instance.
            /// </summary>
            private void Dispose(bool cleanManagedResources)
            {
                if (cleanManagedResources)
                {
                    Stop();
                }
            }
            #endregion
        }

        /// <summary>
        /// Synchronus timer implementation with one shot semantics that does not drive any events.
        /// </summary>
        internal interface ISingleshotThreadingTimer
        {
            /// <summary>
            /// Indicates whether the timer is enabled or not.
            /// </summary>
            /// <value>If <c>true</c>, the timer is started; otherwise stopped.</value>
            bool Enabled { get; }

            /// <summary>
            /// Indicates that the timer has elapsed the specified period.
            /// </summary>
            event System.Threading.TimerCallback Expired;

            /// <summary>
            /// Starts execution of a singleshot timer.
            /// </summary>
            /// <param name="period">Period of time to wait for triggering.</param>
            /// <param name="cookie">Cookie to be passed with the expiring callback.</param>
            void Start(long period, object cookie);

            /// <summary>
            /// Stops timer execution.
            /// </summary>
            /// <remarks>
            /// Stopping a singleshot timer returns it to the initial state, hence it can be started immediately 
            /// after method returns. Further, if <see cref="Expired"/> has been raised, but the execution of 
            /// the event is pending, it will not be notified to the connected event handlers any more.
            /// </remarks>
            void Stop();
        }
    }
}
