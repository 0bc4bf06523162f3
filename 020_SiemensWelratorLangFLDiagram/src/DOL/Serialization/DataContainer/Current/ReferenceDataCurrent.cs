/*
 * Holds a reference element's UId, ident reference id, display string, conversion type and layer,
 * checks the required values and copies them into a current-format reference serializer.
 * CheckConsistency demands the UId, reference id and layer, while the display string and
 * conversion type are optional.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current
{
    internal class ReferenceDataCurrent
    {
        int? m_UId;
        int? m_RefId;
        string m_DisplayString;
        ConversionType? m_ConversionType;
        ElementLayer? m_Layer;

        public int? UId
        {
            get
            {
                return m_UId;
            }
            set
            {
                m_UId = value;
            }
        }

        public int? RefId
        {
            get
            {
                return m_RefId;
            }
            set
            {
                m_RefId = value;
            }
        }

        public string DisplayString
        {
            get
            {
                return m_DisplayString;
            }
            set
            {
                m_DisplayString = value;
            }
        }

        public ConversionType? ConversionType
        {
            get
            {
                return m_ConversionType;
            }
            set
            {
                m_ConversionType = value;
            }
        }

        public ElementLayer? Layer
        {
            get
            {
                return m_Layer;
            }
            set
            {
                m_Layer = value;
            }
        }

        /// <summary>
        /// Throws NetException for the first of UId, RefId and layer that is unset, checked in that
        /// order.
        /// </summary>
        public void CheckConsistency()
        {
            if (m_UId == null)
            {
                throw new NetException("missing UId");
            }
            if (m_RefId == null)
            {
                throw new NetException("missing RefId");
            }
            if (m_Layer == null)
            {
                throw new NetException("missing layer");
            }
        }

        /// <summary>
        /// The display string is passed even when null, and the other values only when set. The
        /// RefId property is written through AddIdentRefId. Add results are ignored, so true is
        /// returned.
        /// </summary>
        public bool CopyTo(IExchangeReferenceCurrent referenceSerializer)
        {
            bool bOk = true;
            
            if (m_UId != null)
            {
                referenceSerializer.AddUId((int)m_UId);
            }
            if (m_RefId != null)
            {
                referenceSerializer.AddIdentRefId((int)m_RefId);
            }
            referenceSerializer.AddDisplayName(m_DisplayString);
            if (m_ConversionType != null)
            {
                referenceSerializer.AddConversionType((ConversionType)m_ConversionType);
            }
            if (m_Layer != null)
            {
                referenceSerializer.AddLayer((ElementLayer)m_Layer);
            }
            return bOk;
        }
    }
}
