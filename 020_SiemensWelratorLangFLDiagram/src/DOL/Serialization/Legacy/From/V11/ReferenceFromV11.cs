using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    /// <summary>
    /// Data container for references (identifiers) in the FLD.
    /// </summary>
    internal class ReferenceFromV11: BaseFromV11, IExchangeReferenceV11, IUpdateAndFlushData
    {
        /// <summary>
        /// Interface to the database of the current reference.
        /// </summary>
        private IExchangeReferenceV12 m_ExchangeReference;

        /// <summary>
        /// Database for a basic reference (contains all data to create a basic FLD-reference).
        /// </summary>
        private ReferenceDataV11 m_ReferenceData = new ReferenceDataV11();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceFromV11"/> class.
        /// The constructor takes a exchange reference (interface to the database of a FLD-reference) plus a dependency as parameters.
        /// </summary>
        /// <param name="exchangeReference"> reference to the database of a FLD-reference </param>
        /// <param name="dependency">FLD-IO dependency.</param>
        /// <exception cref="ArgumentNullException"> thrown, if one of the parameters is zero (exchangeReference == null) </exception>
        public ReferenceFromV11(IExchangeReferenceV12 exchangeReference, IDependency dependency) : base(dependency)
        {
            // The exchange reference is checked here because all Add calls only buffer values, and
            // it is first used during the flush.
            if (exchangeReference == null)
            {
                throw new ArgumentNullException("exchangeReference");
            }

            m_ExchangeReference = exchangeReference;
        }

        /// <summary>
        /// Adds the uId.
        /// </summary>
        /// <param name="uId">The uId.</param>
        /// <returns></returns>
        public bool AddUId(int uId)
        {
            bool success = true;
            // A second call overwrites the earlier value; only the last uId reaches the exchange
            // interface.
            m_ReferenceData.UId = uId;

            return success;
        }

        /// <summary>
        /// Adds the ident ref id.
        /// </summary>
        /// <param name="refId">The ref id.</param>
        /// <returns></returns>
        public bool AddIdentRefId(int refId)
        {
            bool success = true;
            m_ReferenceData.RefId = refId;

            return success;
        }

        /// <summary>
        /// Adds the display name.
        /// </summary>
        /// <param name="displayString">The display string.</param>
        /// <returns></returns>
        public bool AddDisplayName(string displayString)
        {
            bool success = true;
            m_ReferenceData.DisplayString = displayString;

            return success;
        }

        /// <summary>
        /// Adds the conversion type.
        /// </summary>
        /// <param name="conversionType">Type of the conversion.</param>
        /// <returns></returns>
        public bool AddConversionType(ConversionType conversionType)
        {
            bool success = true;
            m_ReferenceData.ConversionType = conversionType;

            return success;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;
            m_ReferenceData.Layer = layer;

            return success;
        }

        /// <summary>
        /// Checks the consistency of the new reference and flushes its data to the exchange interface.
        /// </summary>
        /// <returns>true, if success (no error - otherwise false)</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool success = true;

            // Consistency is checked before any value is handed on, so only checked data is
            // flushed.
            m_ReferenceData.CheckConsistency();

            // Only the values that were actually set are flushed; each missing one simply skips
            // its Add call.
            if (m_ReferenceData.ConversionType != null)
            {
                success &= m_ExchangeReference.AddConversionType(m_ReferenceData.ConversionType.Value);
            }

            // An empty display name is treated like a missing one and is not passed on.
            if (m_ReferenceData.DisplayString != null && (m_ReferenceData.DisplayString.Length > 0))
            {
                success &= m_ExchangeReference.AddDisplayName(m_ReferenceData.DisplayString);
            }

            if (m_ReferenceData.Layer != null)
            {
                success &= m_ExchangeReference.AddLayer(m_ReferenceData.Layer.Value);
            }

            // The ident ref id is flushed only when AddIdentRefId was called during reading.
            if (m_ReferenceData.RefId != null)
            {
                success &= m_ExchangeReference.AddIdentRefId(m_ReferenceData.RefId.Value);
            }

            // The uId goes out last, after all other reference data.
            if (m_ReferenceData.UId != null)
            {
                success &= m_ExchangeReference.AddUId(m_ReferenceData.UId.Value);
            }

            return success;
        }
    }
}
