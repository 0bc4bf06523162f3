/*
 * Decides whether FCommunication grid rows are read-only from two flags: fast commissioning mode,
 * and the associated PLC being online. It raises ReadOnlyStateChanged whenever either source
 * reports a change. The constructor reads both current values before subscribing to both sources'
 * events. Dispose removes those subscriptions, so the owner must call it to stop the sources from
 * keeping this instance referenced.
 */
using Siemens.Automation.Basics.DataBinding;
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
    internal class FCommunicationReadOnlyStateProvider : IReadOnlyStateProvider, IDisposable
    {
        private readonly IFastCommissioningModeChangedNotificator m_FastCommissioningModeChangedNotificator;
        private readonly IFailsafeOnlineService m_FailsafeOnlineService;
        private bool m_FastCommissioningActive;
        private bool m_CpuOnline;

        public FCommunicationReadOnlyStateProvider(IFastCommissioningModeChangedNotificator fastCommissioningModeChangedNotificator, IFailsafeOnlineService failsafeOnlineService)
        {
            m_FastCommissioningModeChangedNotificator = fastCommissioningModeChangedNotificator ?? throw new ArgumentNullException(nameof(fastCommissioningModeChangedNotificator));
            m_FailsafeOnlineService = failsafeOnlineService ?? throw new ArgumentNullException(nameof(failsafeOnlineService));
            m_FastCommissioningActive = fastCommissioningModeChangedNotificator.FastCommissioningEnabled;
            m_CpuOnline = failsafeOnlineService.IsAssociatedPlcOnline;

            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged += FastCommissioningModeChanged;
            m_FailsafeOnlineService.ConnectionStateChanged += ConnectionStateChanged;
        }

        public void Dispose()
        {
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged -= FastCommissioningModeChanged;
            m_FailsafeOnlineService.ConnectionStateChanged -= ConnectionStateChanged;
        }

        private void FastCommissioningModeChanged(object sender, EventArgs e)
        {
            // Re-reads the flag from the notificator rather than from the event arguments, then
            // notifies listeners even when the value is unchanged.
            m_FastCommissioningActive = m_FastCommissioningModeChangedNotificator.FastCommissioningEnabled;
            ReadOnlyStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ConnectionStateChanged(object sender, OnlineStateEventArgs e)
        {
            // Any state other than Online clears the flag, not only an explicit offline state.
            m_CpuOnline = e.OnlineState == OnlineState.Online;
            ReadOnlyStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The row argument is ignored, so every row gets the same answer: read-only when fast
        /// commissioning is on, the PLC is online, or both. The delegate reads the fields when it
        /// is invoked, so a delegate fetched earlier still reflects later changes.
        /// </summary>
        public Func<object, bool> IsReadOnly =>  _ => m_FastCommissioningActive || m_CpuOnline;

        public event EventHandler ReadOnlyStateChanged;
    }
}
