/*
 * Buffers the attributes of a reference received through the V14 exchange interface and forwards
 * them to a current-version reference on flush. Each Add method records a single value in a
 * ReferenceDataV14 container, where a repeated call overwrites it, and returns true.
 * UpdateAndFlushData checks consistency and then forwards conversion type, display name, layer,
 * ident ref id and UId in that order, skipping unset values.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    internal class ReferenceFromV14 : BaseFromV14, IExchangeReferenceV14, IUpdateAndFlushDataFromV14
    {
        private readonly IExchangeReferenceCurrent m_ExchangeReference;
        private readonly ReferenceDataV14 m_ReferenceData = new ReferenceDataV14();

        /// <summary>
        /// The network and the instruction part create this wrapper around a reference they have
        /// just created on the current side.
        /// </summary>
        public ReferenceFromV14(IExchangeReferenceCurrent exchangeReference, IDependencyFromV14 dependency) : base(dependency)
        {
            if (exchangeReference == null) throw new ArgumentNullException("exchangeReference");
            m_ExchangeReference = exchangeReference;
        }

        #region IExchangeReferenceV14 Members

        public Boolean AddUId(Int32 uId)
        {
            var result = true;

            m_ReferenceData.UId = uId;

            return result;
        }

        /// <summary>
        /// Buffered as RefId and forwarded through AddIdentRefId at flush time.
        /// </summary>
        public Boolean AddIdentRefId(Int32 refId)
        {
            var result = true;

            m_ReferenceData.RefId = refId;

            return result;
        }

        public Boolean AddDisplayName(String displayString)
        {
            var result = true;

            m_ReferenceData.DisplayString = displayString;

            return result;
        }

        public Boolean AddConversionType(ConversionType conversionType)
        {
            var result = true;

            m_ReferenceData.ConversionType = conversionType;

            return result;
        }

        public Boolean AddLayer(ElementLayer layer)
        {
            var result = true;

            m_ReferenceData.Layer = layer;

            return result;
        }

        #endregion

        #region IUpdateAndFlushDataFromV14 Members

        /// <summary>
        /// An empty display name is not forwarded. Every set value is still forwarded after an
        /// earlier forward fails, and with nothing set the result is true.
        /// </summary>
        Boolean IUpdateAndFlushDataFromV14.UpdateAndFlushData()
        {
            var result = true;

            m_ReferenceData.CheckConsistency();

            if (m_ReferenceData.ConversionType != null) result &= m_ExchangeReference.AddConversionType(m_ReferenceData.ConversionType.Value);
            if (!String.IsNullOrEmpty(m_ReferenceData.DisplayString)) result &= m_ExchangeReference.AddDisplayName(m_ReferenceData.DisplayString);
            if (m_ReferenceData.Layer != null) result &= m_ExchangeReference.AddLayer(m_ReferenceData.Layer.Value);
            if (m_ReferenceData.RefId != null) result &= m_ExchangeReference.AddIdentRefId(m_ReferenceData.RefId.Value);
            if (m_ReferenceData.UId != null) result &= m_ExchangeReference.AddUId(m_ReferenceData.UId.Value);
            return result;
        }

        #endregion
    }
}
