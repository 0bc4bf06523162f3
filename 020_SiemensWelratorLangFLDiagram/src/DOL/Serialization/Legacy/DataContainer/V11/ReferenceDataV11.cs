/*
 * Collects the V11 data of one reference and writes it to a V11 reference serializer.
 * CheckConsistency throws a NetException unless UId, RefId and Layer are set; the conversion type
 * stays optional. CopyTo does not call the check and writes whatever is set.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
    class ReferenceDataV11
    {
        private int? m_UId;
        private int? m_RefId;
        private string m_DisplayString;
        /// <summary>
        /// Nullable so that an unset conversion type is left out of CopyTo rather than written as a
        /// default value.
        /// </summary>
        private ConversionType? m_ConversionType;
        private ElementLayer? m_Layer;

        public ReferenceDataV11()
        {
        }

        #region Properties
        public int? UId
        {
            get { return m_UId; }
            set { m_UId = value; }
        }

        public int? RefId
        {
            get { return m_RefId; }
            set { m_RefId = value; }
        }

        public string DisplayString
        {
            get { return m_DisplayString; }
            set { m_DisplayString = value; }
        }

        public ConversionType? ConversionType
        {
            get { return m_ConversionType; }
            set { m_ConversionType = value; }
        }

        public ElementLayer? Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the first missing value is reported, checked in the order UId, RefId, layer.
        /// </summary>
        public void CheckConsistency()
        {
            if (!m_UId.HasValue)
            {
                throw new NetException("missing UId");
            }
            if (!m_RefId.HasValue)
            {
                throw new NetException("missing RefId");
            }
            if (!m_Layer.HasValue)
            {
                throw new NetException("missing layer");
            }
        }

        /// <summary>
        /// RefId is written through AddIdentRefId, and the display string is passed even when it is
        /// null. The method returns true unless a serializer call throws.
        /// </summary>
        public bool CopyTo(IExchangeReferenceV11 referenceSerializer)
        {
            bool successfull = true;

            if (m_UId.HasValue)
            {
                referenceSerializer.AddUId(m_UId.Value);
            }
            if(m_RefId.HasValue)
            {
                referenceSerializer.AddIdentRefId(m_RefId.Value);
            }
            
            referenceSerializer.AddDisplayName(m_DisplayString);
            
            if (m_ConversionType.HasValue)
            {
                referenceSerializer.AddConversionType(m_ConversionType.Value);
            }
            if (m_Layer.HasValue)
            {
                referenceSerializer.AddLayer(m_Layer.Value);
            }
            return successfull;
        }
        #endregion
    }
}
