/*
 * Supplies the status icon cell of the signature comparison grid, showing whether the offline and
 * online overall functional signatures match. The two icons are fetched once in the constructor
 * and kept in a table keyed by the comparison outcome. The cell listens to both consistency
 * changes and online data changes, because either side of the comparison can change. Dispose
 * removes both hooks and empties the table.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;

    /// <summary>
    /// Class for the signature status icon logic regarding the signature comparison grid.
    /// </summary>
    internal class SignatureStatusIconCellAdapter : AbstractSignatureCellAdapter
    {
        /// <summary>
        /// true maps to the equal icon, false to the different icon.
        /// </summary>
        private readonly Dictionary<bool, ImageResource> m_CompareDictionary;

        /// <inheritdoc/>
        public SignatureStatusIconCellAdapter(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(signatureGridLogic, signatureGridLogic.FailsafeOnlineService, onlineEventProvider)
        {
            m_CompareDictionary = new Dictionary<bool, ImageResource>();
            m_CompareDictionary.Add(true, IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual"));
            m_CompareDictionary.Add(false, IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow"));
            SubscribeSignatureChangedEvent();
            SubscribeOnlineDataChangedEvent();
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get { return "Status"; }
        }

        /// <inheritdoc/>
        protected override Type PropertyType
        {
            get { return typeof(ImageResource); }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            get
            {
                // Without this early return, the offline getter would yield 0 for a life-list
                // target, and an online signature of 0 would then show as equal.
                if (!CanGetOfflineValues)
                {
                    return SignaturesAreDifferentIcon;
                }

                int offlineOverallFunctionalSignature = GetOfflineOverallFunctionalSignature();
                int onlineOverallFunctionalSignature = GetOnlineSignature();
                // Example: offline and online both 0x5A3C give the equal icon; offline 0x5A3C
                // against online 0x5A3D gives the different icon.
                if (offlineOverallFunctionalSignature != onlineOverallFunctionalSignature)
                {
                    return SignaturesAreDifferentIcon;
                }

                return SignaturesAreEqualIcon;
            }
            set
            {
            }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            get { return null; }
        }

        private ImageResource SignaturesAreEqualIcon
        {
            get { return m_CompareDictionary[true]; }
        }

        private ImageResource SignaturesAreDifferentIcon
        {
            get { return m_CompareDictionary[false]; }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // After Clear, the icon getters would throw KeyNotFoundException, so the adapter must
            // not be read once it is disposed.
            if (disposing)
            {
                UnsubscribeSignatureChangedEvent();
                UnsubscribeOnlineDataChangedEvent();

                m_CompareDictionary.Clear();
            }

            base.Dispose(disposing);
        }
    }
}
