using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    /// <summary>
    /// Represents a function block diagram  reference in version V12.
    /// </summary>
    internal class ReferenceFromV12 : BaseFromV12, IExchangeReferenceV12, IUpdateAndFlushData
    {
        #region Private fields

        /// <summary>
        /// Target for the current version; this wrapper only buffers values until it is flushed.
        /// </summary>
        private IExchangeReferenceV14 m_ExchangeReference;
        /// <summary>
        /// Each Add overwrites its field, so only the last value per property is written.
        /// </summary>
        private ReferenceDataV12 m_ReferenceData = new ReferenceDataV12();

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeReference">A reference to an exchange object for the current version.</param>
        /// <param name="dependency">A reference to the dependency providing methods for referencing structures.</param>
        public ReferenceFromV12(IExchangeReferenceV14 exchangeReference, IDependencyV12 dependency)
            : base(dependency)
        {
            if (exchangeReference == null)
            {
                throw new ArgumentNullException("exchangeReference");
            }
            m_ExchangeReference = exchangeReference;
        }

        /// <summary>
        /// Adds the UID.
        /// </summary>
        /// <param name="uId">The UID.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddUId(int uId)
        {
            bool result = true;
            // Stored only; this method always returns true and reports no target failure.
            m_ReferenceData.UId = uId;

            return result;
        }

        /// <summary>
        /// Adds the ident ref ID.
        /// </summary>
        /// <param name="refId">The ref ID.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddIdentRefId(int refId)
        {
            bool result = true;
            m_ReferenceData.RefId = refId;

            return result;
        }

        /// <summary>
        /// Adds the name of the display.
        /// </summary>
        /// <param name="displayString">The new label to display.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddDisplayName(string displayString)
        {
            bool result = true;

            m_ReferenceData.DisplayString = displayString;

            return result;
        }

        /// <summary>
        /// Adds the type of the conversion.
        /// </summary>
        /// <param name="conversionType">Type of the conversion.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddConversionType(ConversionType conversionType)
        {
            bool result = true;
            m_ReferenceData.ConversionType = conversionType;
            return result;
        }

        /// <summary>
        /// Adds a layer to the reference.
        /// </summary>
        /// <param name="layer">The layer to set.</param>
        /// <returns>
        /// True if succeeded, false otherwise.
        /// </returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;
            m_ReferenceData.Layer = layer;
            return result;
        }

        #region IUpdateandFlushData implementations

        /// <summary>
        /// Updates and flushes the stored data to the target interface.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // The buffered data is checked before any value reaches the target.
            m_ReferenceData.CheckConsistency();

            // Values that were never set stay null and are skipped, so the target keeps its
            // defaults.
            if (m_ReferenceData.ConversionType.HasValue)
            {
                result &= m_ExchangeReference.AddConversionType(m_ReferenceData.ConversionType.Value);
            }
            // A null or empty display name is never written.
            if (!string.IsNullOrEmpty(m_ReferenceData.DisplayString))
            {
                result &= m_ExchangeReference.AddDisplayName(m_ReferenceData.DisplayString);
            }
            if (m_ReferenceData.Layer.HasValue)
            {
                result &= m_ExchangeReference.AddLayer(m_ReferenceData.Layer.Value);
            }
            if (m_ReferenceData.RefId.HasValue)
            {
                // The buffered RefId goes to AddIdentRefId on the target.
                result &= m_ExchangeReference.AddIdentRefId(m_ReferenceData.RefId.Value);
            }
            if (m_ReferenceData.UId.HasValue)
            {
                result &= m_ExchangeReference.AddUId(m_ReferenceData.UId.Value);
            }

            return result;
        }

        #endregion
    }
}
