namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
using System;
using System.Runtime.CompilerServices;
using System.Threading;

    /// <summary>
    /// Implements <see cref="IAsyncSingleshotTimer"/> by delegating to a singleshot instance of <see cref="System.Threading.Timer"/>.
    /// </summary>
    internal sealed class AsyncSingleshotTimer : IAsyncSingleshotTimer
    {
        #region TimerCookie
        /// <summary>
        /// Identifies the current state of the wrapped timer with respect to stopped and running events.
        /// </summary>
        private object m_TimerCookie;

        /// <summary>
        /// One threading timer is reused across every start of this instance.
        /// </summary>
        private readonly TimerFactory.ISingleshotThreadingTimer m_ThreadingTimer;
        #endregion

        #region Enabled
        /// <summary>
        /// Indicates whether the timer is enabled or not.
        /// </summary>
        /// <value>If <c>true</c>, the timer is started; otherwise stopped.</value>
        public bool Enabled { get; private set; }
        #endregion     

        #region ExternalCookie
        /// <summary>
        /// Cookie passed by the client to identify this timer.
        /// </summary>
        private object m_ExternalCookie;
        #endregion
        
        #region .ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncSingleshotTimer"/> class.
        /// </summary>
        internal AsyncSingleshotTimer(TimerFactory.ISingleshotThreadingTimer threadingTimer)
        {
            m_ThreadingTimer = threadingTimer;
        }
        #endregion
                                
        #region Singleshot
        /// <summary>
        /// Starts execution of the singleshot timer.
        /// </summary>
        /// <param name="period">Time span that the timer instance is supposed to wait until triggering;
        /// in milliseconds.</param>
        /// <param name="externalCookie">External cookie to indentify this timer to the client.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Start(long period, object externalCookie)
        {
            if (externalCookie == null)
                throw new ArgumentNullException("externalCookie");
            
            // The external cookie is kept across the Stop below, because Stop does not clear it.
            m_ExternalCookie = externalCookie;

            if (Enabled)
            {
                // Restarting goes through Stop, which detaches the handler and clears the run
                // cookie, so an expiry from the earlier run is ignored.
                Stop();
            }                        
            Enabled = true;

            // The handler is attached on each start and detached by every Stop, so at most one
            // subscription exists.
            m_ThreadingTimer.Expired += OnThreadingTimerExpired;
            // A fresh cookie identifies this run. An expiry carrying any other cookie is
            // discarded.
            m_TimerCookie = new object();

            m_ThreadingTimer.Start(period, m_TimerCookie);
        }
        #endregion
                                
        #region Stop
        /// <summary>
        /// Stops timer execution.
        /// </summary>
        /// <remarks>
        /// Stopping a singleshot timer returns it to the initial state, hence it can be started immediately 
        /// after method returns. Further, if <see cref="Tick"/> has been raised, but the execution of the event 
        /// is pending, it will not be notified to the connected event handlers any more.
        /// </remarks>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Stop()
        {
            m_ThreadingTimer.Expired -= OnThreadingTimerExpired;
            ClearCookie();
            m_ThreadingTimer.Stop();
            Enabled = false;
        }

        private void ClearCookie()
        {
            m_TimerCookie = null;
        }
        #endregion

        #region Tick

        /// <summary>
        /// Indicates that the timer has elapsed the specified period.
        /// </summary>
        public event AsyncTimerTick Tick;

        /// <summary>
        /// Signals elapsing of the timer.
        /// </summary>
        /// <param name="cookie">delivered instance</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnThreadingTimerExpired(object cookie)
        {
            // The callback belongs to a stopped or restarted run.
            if (cookie != m_TimerCookie)
            {
                return; // do not dispatch event
            }
            
            // The value is copied first because it is cleared below, before the handlers run.
            var externalCookie = m_ExternalCookie;

            Stop();

            var tick = Tick;

            m_ExternalCookie = null;

            if (tick != null)
            {
                // Handlers run on a thread-pool thread after this synchronized method has
                // returned. This lets them call Start or Stop without contending for the lock held
                // here.
                ThreadPool.QueueUserWorkItem(
                    _ =>
                        {
                            tick(this, externalCookie);
                        });
            }
        }

        #endregion
    }
}
