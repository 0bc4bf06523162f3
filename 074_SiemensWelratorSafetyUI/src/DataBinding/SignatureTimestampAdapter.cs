/*
 * Supplies the read-only timestamp cell of the signature comparison grid: the offline compile time
 * from the shared signature grid logic. Only consistency changes trigger a refresh; the
 * constructor subscribes and Dispose unsubscribes. When offline values may not be read, the cell
 * gets the zero-tick DateTime instead. The value is paired with a FailsafeDateTimeConverter that
 * is created once.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Core;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Class for the signature timestamp logic regarding the signature comparison grid.
    /// </summary>
    internal class SignatureTimestampAdapter : AbstractSignatureCellAdapter
    {
        /// <summary>
        /// Created on first TypeConverter access and reused.
        /// </summary>
        private TypeConverter m_DateTimeConverter;

        /// <inheritdoc/>
        public SignatureTimestampAdapter(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(signatureGridLogic, signatureGridLogic.FailsafeOnlineService, onlineEventProvider)
        {
            SubscribeSignatureChangedEvent();
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The try/finally lets the base cleanup run even if unsubscribing throws.
            try
            {
                if (disposing)
                {
                    UnsubscribeSignatureChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get
            {
                return "Timestamp";
            }
        }

        /// <inheritdoc/>
        protected override Type PropertyType
        {
            get { return typeof(DateTime); }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            get
            {
                // new DateTime(0) equals DateTime.MinValue and is returned in place of the compile
                // time when the controller target is in life-list scope. Otherwise the grid logic
                // is asked on every read.
                return !CanGetOfflineValues
                    ? new DateTime(0)
                    : SignatureGridLogic.GetOfflineCompileTime();
            }
            set
            {
            }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            get { return m_DateTimeConverter ?? (m_DateTimeConverter = new FailsafeDateTimeConverter()); }
        }
    }
}
