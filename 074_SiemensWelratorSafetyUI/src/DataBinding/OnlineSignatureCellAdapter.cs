/*
 * Supplies the read-only integer cell that holds the controller's online overall signature in the
 * comparison grid. The constructor hooks the base online-data-changed notification so the cell
 * refreshes when online data changes. Dispose unhooks it before the base cleanup. Unlike the
 * offline cells, the value is read without the CanGetOfflineValues check, so it is not replaced by
 * 0 for life-list controller targets.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.TypeConverter;

    /// <summary>
    /// Class for the online signature logic regarding the signature comparison grid.
    /// </summary>
    internal class OnlineSignatureCellAdapter : AbstractSignatureCellAdapter
    {
        private SignatureConverter m_SignatureTypeConverter;

        /// <inheritdoc/>
        public OnlineSignatureCellAdapter(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(signatureGridLogic, signatureGridLogic.FailsafeOnlineService, onlineEventProvider)
        {
            // Registers through the base class; paired with the unregistration in Dispose.
            SubscribeOnlineDataChangedEvent();
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get
            {
                return "OnlineSignature";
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
            get
            {
                // Passed straight through from SignatureGridLogic.GetOnlineOverallSignature on
                // every read.
                return GetOnlineSignature();
            }
            set
            {
            }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            // Same converter type as the offline signature cell, created once on first use.
            get { return m_SignatureTypeConverter ?? (m_SignatureTypeConverter = new SignatureConverter()); }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The try/finally lets the base cleanup run even if unregistering throws.
            try
            {
                if (disposing)
                {
                    UnsubscribeOnlineDataChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
