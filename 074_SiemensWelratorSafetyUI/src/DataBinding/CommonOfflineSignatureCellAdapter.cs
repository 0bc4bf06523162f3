/*
 * Supplies one read-only integer cell of the signature comparison grid: the offline value of one
 * of five signature kinds, chosen at construction. The constructor fixes the kind, hooks the
 * consistency event of the shared signature grid logic so that each change raises a
 * property-changed notification, and builds a table from kind to getter. Each read of
 * PropertyValue looks up the kind in that table and runs its getter. The getter asks the grid
 * logic for the value, or yields 0 when the controller's offline values may not be read. Dispose
 * removes the event hook before the base cleanup runs.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.TypeConverter;

    /// <summary>
    /// Adapter for the comparison grid's offline signature column.
    /// This single adapter handles the logic for the signatures, because their handling is mostly identical.
    /// </summary>
    internal class CommonOfflineSignatureCellAdapter : AbstractSignatureCellAdapter
    {
        /// <summary>
        /// Created on the first TypeConverter read and reused after that.
        /// </summary>
        private SignatureConverter m_SignatureTypeConverter;
        /// <summary>
        /// Fixed for the adapter's lifetime, so an instance always reports the same signature kind.
        /// </summary>
        private readonly OfflineFSignatureType m_FSignatureType;
        /// <summary>
        /// Holds five entries, one per signature kind, and is filled only by InitializeValueData,
        /// so the constructor must run that before any value is read.
        /// </summary>
        private IDictionary<OfflineFSignatureType, Func<int>> m_SignatureCellDataProvider;

        /// <inheritdoc/>
        public CommonOfflineSignatureCellAdapter(OfflineFSignatureType fSignatureType, ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(signatureGridLogic, signatureGridLogic.FailsafeOnlineService, onlineEventProvider)
        {
            m_FSignatureType = fSignatureType;
            // Only consistency changes refresh this cell. No online data event is hooked here,
            // since every getter in the table reads offline values.
            SubscribeSignatureChangedEvent();
            InitializeValueData();
        }

        private void InitializeValueData()
        {
            // The table stores method groups, not values, so each read calls the getter again. The
            // overall functional getter lives in the base class and follows the same rule of
            // returning 0 when offline values cannot be read.
            m_SignatureCellDataProvider = new Dictionary<OfflineFSignatureType, Func<int>>
            {
                { OfflineFSignatureType.OverallFunctionalSignature, GetOfflineOverallFunctionalSignature },
                { OfflineFSignatureType.FunctionalHardwareSignature, GetOfflineHardwareFunctionalSignature },
                { OfflineFSignatureType.FunctionalSoftwareSignature, GetOfflineSoftwareFunctionalSignature },
                { OfflineFSignatureType.CommunicationPropertiesSignature, GetOfflineCommunicationPropertiesSignature },
                { OfflineFSignatureType.CommunicationAddressSignature, GetOfflineCommunicationAddressSignature }
            };
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get
            {
                return "OfflineSignature";
            }
        }

        /// <inheritdoc/>
        protected override Type PropertyType
        {
            get { return typeof(int); }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            // Example: for FunctionalHardwareSignature this runs
            // GetOfflineHardwareFunctionalSignature, which returns the grid logic's hardware
            // signature, or 0 when the controller target is in life-list scope.
            get { return GetValue(); }
            // Writes are rejected; the base class also reports ReadOnly as true for these
            // signature cells.
            set { throw new InvalidOperationException("No set expected"); }
        }

        private int GetValue()
        {
            // A kind that is not among the five entries ends in the exception below, which names
            // the value, instead of a KeyNotFoundException.
            if (m_SignatureCellDataProvider.ContainsKey(m_FSignatureType))
            {
                return m_SignatureCellDataProvider[m_FSignatureType]();
            }

            throw new InvalidOperationException(string.Format("Unknown enum {0}", m_FSignatureType));
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            get { return m_SignatureTypeConverter ?? (m_SignatureTypeConverter = new SignatureConverter()); }
        }

        /// <summary>
        /// Gets the software functional signature.
        /// </summary>
        /// <returns>Software functional signature.</returns>
        protected int GetOfflineSoftwareFunctionalSignature()
        {
            // CanGetOfflineValues is false when the controller target belongs to the life-list
            // scope. In that case no signature is read and NullSignature (0) is shown.
            if (CanGetOfflineValues)
            {
                return SignatureGridLogic.GetOfflineSoftwareFunctionalSignature();
            }

            return NullSignature;
        }

        /// <summary>
        /// Gets the hardware functional signature.
        /// </summary>
        /// <returns>Hardware functional signature.</returns>
        protected int GetOfflineHardwareFunctionalSignature()
        {
            if (CanGetOfflineValues)
            {
                return SignatureGridLogic.GetOfflineHardwareFunctionalSignature();
            }

            return NullSignature;
        }

        /// <summary>
        /// Gets the offline communication properties signature.
        /// </summary>
        /// <returns>Communication properties signature.</returns>
        protected int GetOfflineCommunicationPropertiesSignature()
        {
            if (CanGetOfflineValues)
            {
                return SignatureGridLogic.GetOfflineCommunicationPropertiesSignature();
            }

            return NullSignature;
        }

        /// <summary>
        /// Gets the offline communication address signature.
        /// </summary>
        /// <returns>Communication address signature.</returns>
        protected int GetOfflineCommunicationAddressSignature()
        {
            if (CanGetOfflineValues)
            {
                return SignatureGridLogic.GetOfflineCommunicationAdressSignature();
            }

            return NullSignature;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The try/finally lets the base cleanup run even if removing the event handler throws.
            try
            {
                if (disposing)
                {
                    // Undoes the constructor's subscription, so the grid logic's event no longer
                    // references this adapter.
                    UnsubscribeSignatureChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
