/*
 * Supplies the read-only description cell that sits next to each offline signature in the
 * comparison grid. The constructor fixes the signature kind and builds a table from kind to
 * resource key. Each read of PropertyValue wraps the selected key in a new MultiLanguageString
 * resolved against FailsafeGeneralLeaf. No events are hooked and there is no Dispose override, so
 * the adapter holds no subscriptions.
 */
namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.UI.Controls;

    /// <summary>
    /// Adapter for the comparison grid's offline signature description column.
    /// This single adapter handles the logic for the signature descriptions, because their handling is mostly identical.
    /// </summary>
    internal class CommonOfflineSignatureCellDescriptionAdapter : AbstractSignatureCellAdapter
    {
        private readonly OfflineFSignatureType m_FSignatureType;
        /// <summary>
        /// Five entries, each mapping a signature kind to a resource key; filled by
        /// InitializeValueData in the constructor.
        /// </summary>
        private IDictionary<OfflineFSignatureType, string> m_SignatureCellDataProvider;

        /// <inheritdoc/>
        protected override Type PropertyType { get; } = typeof(MultiLanguageString);

        /// <inheritdoc/>
        public CommonOfflineSignatureCellDescriptionAdapter(OfflineFSignatureType fSignatureType, ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider) : base(signatureGridLogic, signatureGridLogic.FailsafeOnlineService, onlineEventProvider)
        {
            m_FSignatureType = fSignatureType;
            InitializeValueData();
        }

        private void InitializeValueData()
        {
            m_SignatureCellDataProvider = new Dictionary<OfflineFSignatureType, string>
            {
                { OfflineFSignatureType.OverallFunctionalSignature, "MsgSignatureDescription" },
                { OfflineFSignatureType.FunctionalHardwareSignature, "MsgHardwareSignatureDescription" },
                { OfflineFSignatureType.FunctionalSoftwareSignature, "MsgSoftwareSignatureDescription" },
                { OfflineFSignatureType.CommunicationPropertiesSignature, "MsgCommunicationPropertiesSignatureDescription" },
                { OfflineFSignatureType.CommunicationAddressSignature, "MsgCommunicationAddressSignatureDescription" }
            };
        }

        /// <inheritdoc/>
        protected override string PropertyName
        {
            get { return "Description"; }
        }

        /// <inheritdoc/>
        protected override object PropertyValue
        {
            // A new MultiLanguageString is built on every read. The key comes from
            // GetResourceName, so an unknown kind throws here.
            get { return new MultiLanguageString(GetResourceName(), typeof(FailsafeGeneralLeaf)); }
            set { throw new InvalidOperationException("No set expected"); }
        }

        /// <inheritdoc/>
        protected override TypeConverter TypeConverter
        {
            // No converter is supplied; the value is already the MultiLanguageString itself.
            get { return null; }
        }

        private string GetResourceName()
        {
            // Example: CommunicationAddressSignature yields
            // "MsgCommunicationAddressSignatureDescription". A kind outside the table throws
            // InvalidOperationException naming that kind.
            if (m_SignatureCellDataProvider.ContainsKey(m_FSignatureType))
            {
                return m_SignatureCellDataProvider[m_FSignatureType];
            }

            throw new InvalidOperationException(string.Format("Unknown enum {0}", m_FSignatureType));
        }
    }
}
