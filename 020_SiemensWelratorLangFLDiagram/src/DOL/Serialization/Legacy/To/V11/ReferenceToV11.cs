using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
    /// <summary>
    /// Provider for COL provider V12. Converts specific V12 exchange methods into generic V1
    /// COL exchange methods.
    /// </summary>
    internal class ReferenceToV11 : BaseToV11, IExchangeReferenceV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The V11 reference container.
        /// </summary>
        private IExchangeReferenceV11 m_ExchangeReference;

        /// <summary>
        /// All reference data of the current reference.
        /// </summary>
        private ReferenceDataV12 m_ReferenceData = new ReferenceDataV12();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeReference">Exchange Reference of COL V11</param>
        /// <param name="dependency">Implementation of <see cref="IDependency"/> interface.</param>
        public ReferenceToV11(IExchangeReferenceV11 exchangeReference, IDependency dependency)
            : base(dependency)
        {
            // A V11 reference is required because the buffered data is written into it on flush.
            if (exchangeReference == null)
            {
                throw new ArgumentNullException("exchangeReference");
            }

            m_ExchangeReference = exchangeReference;
        }

        /// <summary>
        /// Implement <see cref="IExchangeReferenceV12.AddUId" />.
        /// </summary>
        /// <param name="uId">Internal Id of the reference</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddUId(int uId)
        {
            // Setters only buffer the value, and a repeated call overwrites the earlier one;
            // nothing is sent to V11 before the flush.
            bool result = true;

            m_ReferenceData.UId = uId;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeReferenceV12.AddIdentRefId" />.
        /// </summary>
        /// <param name="refId">Id of the referenced ident</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddIdentRefId(int refId)
        {
            bool result = true;

            m_ReferenceData.RefId = refId;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeReferenceV12.AddDisplayName" />.
        /// </summary>
        /// <param name="displayString">Display Name of the reference</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddDisplayName(string displayString)
        {
            bool result = true;

            m_ReferenceData.DisplayString = displayString;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeReferenceV12.AddConversionType" />.
        /// </summary>
        /// <param name="conversionType">Conversion Type of the reference</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddConversionType(ConversionType conversionType)
        {
            bool result = true;

            m_ReferenceData.ConversionType = conversionType;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeReferenceV12.AddLayer" />.
        /// </summary>
        /// <param name="layer">Layer of the reference</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;

            m_ReferenceData.Layer = layer;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IUpdateAndFlushData.UpdateAndFlushData" />.
        /// </summary>
        /// <returns>True means succesfully and false vice versa</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            // Each unset (null) or empty value is skipped, and a failure in one step does not stop
            // the later steps.
            bool result = true;

            // Called before the fields are read so the data it checks is what gets written.
            m_ReferenceData.CheckConsistency();

            if (m_ReferenceData.ConversionType != null)
            {
                result &= m_ExchangeReference.AddConversionType((ConversionType)m_ReferenceData.ConversionType);
            }

            if (!string.IsNullOrEmpty(m_ReferenceData.DisplayString))
            {
                result &= m_ExchangeReference.AddDisplayName(m_ReferenceData.DisplayString);
            }

            if (m_ReferenceData.Layer != null)
            {
                result &= m_ExchangeReference.AddLayer((ElementLayer)m_ReferenceData.Layer);
            }

            if (m_ReferenceData.RefId != null)
            {
                result &= m_ExchangeReference.AddIdentRefId((int)m_ReferenceData.RefId);
            }

            if (m_ReferenceData.UId != null)
            {
                result &= m_ExchangeReference.AddUId((int)m_ReferenceData.UId);
            }

            return result;
        }
    }
}
