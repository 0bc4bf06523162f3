/*
 * Read-only adapter that shows the online consistency state when the associated PLC is online.
 * Each read closes the online service's temporary connections and then either asks the signature
 * grid logic for the online state or returns NotCheckedOnline. Refreshes come from
 * connection-state changes, online data changes registered through the base class, and fast
 * commissioning mode changes. All three are attached in the constructor and detached together by
 * UnsubscribeOnlineEvent during Dispose.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core;


namespace Siemens.Welrator.Safety.UI.DataBinding
{
    class OnlineConsistencyAdapter : BaseAdapter, IFailsafeConsistencyType
    {
        private readonly ISignatureGridLogic m_SignatureGridLogic;
        private readonly IFastCommissioningModeChangedNotificator m_FastCommissioningModeChangedNotificator;
        private readonly ISafetyUmac m_SafetyUmac;
        private FailsafeConsistencyConverter m_TypeConverter;

        public OnlineConsistencyAdapter(ISignatureGridLogic signatureGridLogic, IFailsafeOnlineService failsafeOnlineService, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider, IFastCommissioningModeChangedNotificator fastCommissioningModeChangedNotificator, ISafetyUmac safetyUmac)
            : base(failsafeOnlineService, onlineEventProvider)
        {
            m_SignatureGridLogic = signatureGridLogic;
            m_SafetyUmac = safetyUmac ?? throw new ArgumentNullException(nameof(safetyUmac));
            m_FastCommissioningModeChangedNotificator = fastCommissioningModeChangedNotificator ?? throw new ArgumentNullException(nameof(fastCommissioningModeChangedNotificator));
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged += OnFastCommissioningModeChanged;
            // Relies on the base constructor having stored the online service, because this
            // subscribes to its connection events.
            SubscribeOnlineEvent();
        }

        protected override string PropertyName
        {
            get
            {
                return typeof(FailsafeConsistencyState).ToString();
            }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof(MultiLanguageString);
            }
        }

        protected override Object PropertyValue
        {
            get
            {
                // Temporary connections are closed in both branches before the state is produced;
                // online, this happens before GetOnlineConsistencyState is called.
                if (FailsafeOnlineService.IsAssociatedPlcOnline)
                {
                    FailsafeOnlineService.CloseTemporaryConnections();
                    return m_SignatureGridLogic.GetOnlineConsistencyState();
                }
                else
                {
                    FailsafeOnlineService.CloseTemporaryConnections();
                    // Without an online PLC, the grid logic is not queried and a fixed state is
                    // returned.
                    return FailsafeConsistencyState.NotCheckedOnline;
                }
            }
            // Assignments are ignored rather than rejected.
            set
            { }
        }

        protected override bool ReadOnly
        {
            get { return true; }
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                // Uses the offline F-CPU, the same as OfflineConsistencyAdapter; created on first
                // access and cached.
                return m_TypeConverter ?? (m_TypeConverter = new FailsafeConsistencyConverter(m_SignatureGridLogic.OfflineFCpu, m_SafetyUmac));
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    UnsubscribeOnlineEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        FailsafeConsistencyType IFailsafeConsistencyType.FailsafeConsistencyType
        {
            get
            {
                // Marks this adapter as the online variant for code that handles both kinds.
                return FailsafeConsistencyType.Online;
            }
        }

        private void OnFastCommissioningModeChanged(object sender, EventArgs e)
        {
            FirePropertyChanged();
        }

        #region online
        private void SubscribeOnlineEvent()
        {
            FailsafeOnlineService.ConnectionStateChanged += ConnectionStateChanged;
            RegisterOnlineDataChangedEvent();
        }

        private void UnsubscribeOnlineEvent()
        {
            FailsafeOnlineService.ConnectionStateChanged -= ConnectionStateChanged;
            // The fast commissioning handler attached in the constructor is removed here too, so
            // Dispose needs no separate step for it.
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged -= OnFastCommissioningModeChanged;
            UnregisterOnlineDataChangedEvent();
        }

        /// <summary>
        /// Any change of connection state triggers a re-read, which then takes the branch that
        /// matches IsAssociatedPlcOnline.
        /// </summary>
        private void ConnectionStateChanged(object sender, OnlineStateEventArgs args)
        {
            FirePropertyChanged();
        }
        #endregion
    }
}
