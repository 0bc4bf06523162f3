/*
 * Supplies the version check cell of the signature comparison grid: whether the online and offline
 * versions agree for the controller. The value is a bool, false whenever offline values may not be
 * read, and is paired with an EqualGridCellIconCoverter created once on first use. Both
 * consistency changes and online data changes refresh the cell. Dispose removes both hooks and
 * drops the converter before the base cleanup.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Class for the version check icon logic regarding the signature comparison grid.
    /// </summary>
    internal class VersionCheckIconCellAdapter : AbstractSignatureCellAdapter
    {
        /// <summary>
        /// Built lazily in TypeConverter and set back to null in Dispose.
        /// </summary>
        private TypeConverter m_TypeConverter;

        /// <inheritdoc/>
        public VersionCheckIconCellAdapter(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(signatureGridLogic, signatureGridLogic.FailsafeOnlineService, onlineEventProvider)
        {
            SubscribeSignatureChangedEvent();
            SubscribeOnlineDataChangedEvent();
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get
            {
                return "VersionCheck";
            }
        }

        /// <inheritdoc/>
        protected override Type PropertyType
        {
            get { return typeof(Automation.Basics.ImageResource); }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            get
            {
                // The && short-circuits, so for a life-list target AreVersionsOnlineOfflineEqual
                // is not called and false is returned.
                return CanGetOfflineValues && SignatureGridLogic.AreVersionsOnlineOfflineEqual();
            }
            set
            {
            }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            get
            {
                return m_TypeConverter ?? (m_TypeConverter = new EqualGridCellIconCoverter());
            }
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
                    UnsubscribeOnlineDataChangedEvent();
                    // With the field cleared, a later TypeConverter read would build a new
                    // converter.
                    m_TypeConverter = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
