namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Utilities;

    /// <summary>
    /// Abstract class with static members used by the signature adapters.
    /// </summary>
    internal abstract class AbstractSignatureCellAdapter : BaseAdapter
    {
        /// <inheritdoc/>
        protected AbstractSignatureCellAdapter(ISignatureGridLogic signatureGridLogic, IFailsafeOnlineService failsafeOnlineService, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(failsafeOnlineService, onlineEventProvider)
        {
            SignatureGridLogic = signatureGridLogic;
        }

        /// <summary>
        /// The null signature.
        /// </summary>
        protected const int NullSignature = 0;

        /// <summary>
        /// Signature grid logic.
        /// </summary>
        protected ISignatureGridLogic SignatureGridLogic { get; }

        /// <summary>
        /// Gets the offline overall functional signature.
        /// </summary>
        /// <returns>Overall functional signature.</returns>
        protected int GetOfflineOverallFunctionalSignature()
        {
            // The sentinel 0 is returned instead of a real value when offline values may not be
            // read.
            if (CanGetOfflineValues)
            {
                return SignatureGridLogic.GetOfflineOverallFunctionalSignature();
            }

            return NullSignature;
        }

        /// <inheritdoc/>
        protected override bool ReadOnly => true;

        /// <summary>
        /// Subscribes to the event OnlineDataChanged.
        /// </summary>
        protected void SubscribeOnlineDataChangedEvent()
        {
            RegisterOnlineDataChangedEvent();
        }

        /// <summary>
        /// Unsubscribes from the event OnlineDataChanged.
        /// </summary>
        protected void UnsubscribeOnlineDataChangedEvent()
        {
            UnregisterOnlineDataChangedEvent();
        }

        /// <summary>
        /// Subscribes to the event SignatureChanged.
        /// </summary>
        protected void SubscribeSignatureChangedEvent()
        {
            // ConsistencyChanged is routed to a PropertyChanged of this adapter, so the cell
            // re-reads its value whenever consistency changes.
            SignatureGridLogic.ConsistencyChanged += SignatureChanged;
        }

        /// <summary>
        /// Unsubscribes from the event SignatureChanged.
        /// </summary>
        protected void UnsubscribeSignatureChangedEvent()
        {
            // Each subscribe must be matched by this unsubscribe, or the grid logic keeps the
            // adapter reachable after dispose.
            SignatureGridLogic.ConsistencyChanged -= SignatureChanged;
        }

        private void SignatureChanged(object sender, FailsafeSignatureEventArgs e)
        {
            FirePropertyChanged();
        }

        /// <summary>
        /// Gets a value indicating whether can access or read the offline values from the PLC or not.
        /// </summary>
        protected bool CanGetOfflineValues
        {
            get
            {
                // If the F-CPU is not an offline F-CPU, we must not read any signature information
                return !IecplUtilitiesWrapper.GetInstance().IsScopeLifeList(SignatureGridLogic.ControllerTargetOfFailsafeInfo);
            }
        }

        /// <summary>
        /// Gets the online signature.
        /// </summary>
        /// <returns>Online signature.</returns>
        protected int GetOnlineSignature()
        {
            // The online signature is read without the offline-scope check that guards the offline
            // getters.
            return SignatureGridLogic.GetOnlineOverallSignature();
        }
    }
}
