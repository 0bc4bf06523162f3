namespace Siemens.Welrator.Lang.VatService.Helpers.Timer
{
using System;
using Siemens.Automation.Basics.Online;

    /// <summary>
    /// Implements <see cref="ISynchronizedSingleshotTimer" /> on top of <see cref="IAsyncSingleshotTimer" />
    /// and <see cref="ISynchronizedTimer" />.
    /// </summary>
    internal class SynchronizedSingleshotTimer : ISynchronizedSingleshotTimer
    {
        /// <summary>
        /// Identifies the latest start. A tick carrying any other cookie is dropped.
        /// </summary>
        private object m_TimerCookie;

        #region .ctor
        /// <summary>
        /// Instantiates a new instance of type <see cref="SynchronizedSingleshotTimer" />.
        /// </summary>
        /// <param name="asyncSingleshotTimer">Underlying timer implementation.</param>
        /// <param name="callbackScope">The callback scope provided by a client.</param>
        public SynchronizedSingleshotTimer(IAsyncSingleshotTimer asyncSingleshotTimer, ICallbackScope callbackScope)
        {
            if (asyncSingleshotTimer == null)
                throw new ArgumentNullException("asyncSingleshotTimer");
            if (callbackScope == null)
                throw new ArgumentNullException("callbackScope");

            AsyncSingleshotTimer = asyncSingleshotTimer;
            CallbackScope = callbackScope;
        }
        #endregion

        #region ISynchronizedSingleshotTimer Members
        /// <inheritdoc />
        public bool Enabled { get; private set; }

        /// <inheritdoc />
        public void Start(long period)
        {
            // A new cookie on every start makes ticks that are still pending from an earlier start
            // stale.
            m_TimerCookie = new object();

            if (Enabled)
            {
                // The handler is already attached, so the underlying timer is only restarted.
                AsyncSingleshotTimer.Start(period, m_TimerCookie);
            }
            else
            {
                Enabled = true;
                AsyncSingleshotTimer.Tick += OnTimerExpired;
                AsyncSingleshotTimer.Start(period, m_TimerCookie);
            }
        }
        #endregion

        /// <summary>
        /// Gets Asynchronous timer.
        /// </summary>
        private IAsyncSingleshotTimer AsyncSingleshotTimer { get; }

        /// <summary>
        /// Gets Callback scope.
        /// </summary>
        private ICallbackScope CallbackScope { get; }

        #region Stop
        /// <inheritdoc/>
        public void Stop()
        {
            AsyncSingleshotTimer.Tick -= OnTimerExpired;
            AsyncSingleshotTimer.Stop();
            m_TimerCookie = null;
            Enabled = false;
        }
        #endregion

        #region Tick
        /// <inheritdoc/>
        public event SynchronizedTimerTick Tick;
        #endregion

        #region Private Methods

        /// <summary>
        /// Signals elapsing of the timer.
        /// </summary>
/// <param name="singleshotTimer">The timer instance that triggers.</param>
        /// <param name="cookie">delivered instance</param>
        private void OnTimerExpired(IAsyncSingleshotTimer singleshotTimer, object cookie)
        {
            if (cookie != m_TimerCookie)
            {
                return;
            }

            // Ticks from any timer other than the wrapped one are ignored.
            if (singleshotTimer != AsyncSingleshotTimer)
            {
                return;
            }

            // Runs on the initiator thread, and only while the callback scope is alive. Otherwise
            // the tick is dropped.
            CallbackScope.ExecuteIfAlive(CallbackSynchronization.AsInitiatorThread, OnTimerExpiredSynchronized);
        }

        /// <summary>
        /// This method is executed in synchronous timer context.
        /// </summary>
        private void OnTimerExpiredSynchronized()
        {
            // Stopping before the event is raised lets handlers start the timer again right away.
            Stop();

            Tick?.Invoke(this);
        }

        #endregion
    }
}
