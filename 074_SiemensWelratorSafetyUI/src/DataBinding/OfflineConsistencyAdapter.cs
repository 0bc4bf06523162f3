/*
 * Read-only adapter that shows the offline consistency state computed by the signature grid logic.
 * It listens for consistency changes from that logic and for fast commissioning mode changes; both
 * handlers only raise a property change, so the cell reads the state again. The state is shown
 * through a FailsafeConsistencyConverter built from the offline F-CPU and the access-control
 * service, and both handlers are detached in Dispose.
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
    class OfflineConsistencyAdapter : BaseAdapter, IFailsafeConsistencyType
    {
        private readonly ISignatureGridLogic m_SignatureGridLogic;
        private readonly IFastCommissioningModeChangedNotificator m_FastCommissioningModeChangedNotificator;
        private readonly ISafetyUmac m_SafetyUmac;
        private FailsafeConsistencyConverter m_TypeConverter;

        public OfflineConsistencyAdapter(ISignatureGridLogic signatureGridLogic, IFastCommissioningModeChangedNotificator fastCommissioningModeChangedNotificator, ISafetyUmac safetyUmac)
        {
            m_SignatureGridLogic = signatureGridLogic ?? throw new ArgumentNullException(nameof(signatureGridLogic));
            m_SafetyUmac = safetyUmac ?? throw new ArgumentNullException(nameof(safetyUmac));
            m_FastCommissioningModeChangedNotificator = fastCommissioningModeChangedNotificator ?? throw new ArgumentNullException(nameof(fastCommissioningModeChangedNotificator));
            // Handlers are attached only after all three null checks pass; until Dispose removes
            // them, both event sources keep a reference to this adapter.
            m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged += OnFastCommissioningModeChanged;
            m_SignatureGridLogic.ConsistencyChanged += ConsistencyChanged;
        }

        protected override string PropertyName
        { 
            get
            {
                // The full type name of FailsafeConsistencyState, the same name
                // OnlineConsistencyAdapter uses; IFailsafeConsistencyType tells the two apart.
                return typeof(FailsafeConsistencyState).ToString();
            }
        }
         
        protected override Type PropertyType
        {
            get
            { 
               return typeof(FailsafeConsistencyState); 
            }
        }

        protected override Object PropertyValue
        {
            get
            {
                return m_SignatureGridLogic.GetOfflineConsistencyState();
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
                // Created on first access and cached; the offline F-CPU is read only at that
                // moment.
                return m_TypeConverter ?? (m_TypeConverter = new FailsafeConsistencyConverter(m_SignatureGridLogic.OfflineFCpu, m_SafetyUmac));
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    m_SignatureGridLogic.ConsistencyChanged  -= ConsistencyChanged;
                    m_FastCommissioningModeChangedNotificator.FastCommissioningModeChanged -= OnFastCommissioningModeChanged;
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
                // Marks this adapter as the offline variant for code that handles both kinds.
                return FailsafeConsistencyType.Offline;
            }
        }

        /// <summary>
        /// Mode changes can alter how the state is shown, so the cell is refreshed without checking
        /// the event data.
        /// </summary>
        private void OnFastCommissioningModeChanged(object sender, EventArgs e)
        {
            FirePropertyChanged();
        }

        void ConsistencyChanged(object sender, FailsafeSignatureEventArgs e)
        {
            FirePropertyChanged();
        }

    }
}
