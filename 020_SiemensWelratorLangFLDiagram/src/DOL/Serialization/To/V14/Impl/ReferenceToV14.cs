/*
 * Records the properties of a single reference and writes them to a version 14 reference exchange
 * object when it is flushed. Net-level references, the callee and instance references of call
 * parts, and the instance references of instruction parts all use this class, and each owner calls
 * UpdateAndFlushData. The setters only store values and return true.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    using Dependency;
    using ExchangeInterface.V14;
    using PlcLanguages.FLGraphicEditor;
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

    internal class ReferenceToV14 : BaseToV14, IExchangeReferenceCurrent, IUpdateAndFlushDataToV14
    {
        private IExchangeReferenceV14 m_ExchangeReference;
        /// <summary>
        /// Holds the reference values until the flush; fields left null or empty are not written.
        /// </summary>
        private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();

        public ReferenceToV14(IExchangeReferenceV14 exchangeReference, IDependencyToV14 dependency) :
            base(dependency)
        {
            if (exchangeReference == null)
            {
                throw new ArgumentNullException("exchangeReference");
            }

            this.m_ExchangeReference = exchangeReference;
        }

        /// <summary>
        /// Writes the conversion type, display name, layer, ident ref id and unique id in that
        /// order, skipping unset values and empty display names. All writes run, and the result is
        /// true only if each succeeded.
        /// </summary>
        bool IUpdateAndFlushDataToV14.UpdateAndFlushData()
        {
            bool isSuccessfull = true;

            this.m_ReferenceData.CheckConsistency();

            if (this.m_ReferenceData.ConversionType != null)
            {
                isSuccessfull &= this.m_ExchangeReference.AddConversionType(this.m_ReferenceData.ConversionType.Value);
            }

            if (string.IsNullOrEmpty(this.m_ReferenceData.DisplayString) == false)
            {
                isSuccessfull &= this.m_ExchangeReference.AddDisplayName(this.m_ReferenceData.DisplayString);
            }

            if (this.m_ReferenceData.Layer != null)
            {
                isSuccessfull &= this.m_ExchangeReference.AddLayer(this.m_ReferenceData.Layer.Value);
            }

            if (this.m_ReferenceData.RefId != null)
            {
                isSuccessfull &= this.m_ExchangeReference.AddIdentRefId(this.m_ReferenceData.RefId.Value);
            }

            if (this.m_ReferenceData.UId != null)
            {
                isSuccessfull &= this.m_ExchangeReference.AddUId(this.m_ReferenceData.UId.Value);
            }

            return isSuccessfull;
        }

        public bool AddUId(int uId)
        {
            bool isSuccessfull = true;

            this.m_ReferenceData.UId = uId;

            return isSuccessfull;
        }

        /// <summary>
        /// Stored as RefId and written through AddIdentRefId on the V14 side.
        /// </summary>
        public bool AddIdentRefId(int refId)
        {
            bool isSuccessfull = true;

            this.m_ReferenceData.RefId = refId;

            return isSuccessfull;
        }

        /// <summary>
        /// Stored as DisplayString; the last call wins, and an empty string is skipped when
        /// flushing.
        /// </summary>
        public bool AddDisplayName(string displayString)
        {
            bool isSuccessfull = true;

            this.m_ReferenceData.DisplayString = displayString;

            return isSuccessfull;
        }

        public bool AddConversionType(ConversionType conversionType)
        {
            bool isSuccessfull = true;

            this.m_ReferenceData.ConversionType = conversionType;

            return isSuccessfull;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool isSuccessfull = true;

            this.m_ReferenceData.Layer = layer;

            return isSuccessfull;
        }
    }
}
