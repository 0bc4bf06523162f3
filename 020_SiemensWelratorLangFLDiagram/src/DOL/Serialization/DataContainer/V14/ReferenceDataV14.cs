/*
 * Holds the values collected for a reference element and writes them to a reference exchange
 * serializer. CheckConsistency requires UId, ref id and layer, while the display string and
 * conversion type are optional. CopyTo writes the values that are set.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    /**
    * This class holds the full information that used for a reference.
    */
    internal class ReferenceDataV14
    {
        public ReferenceDataV14()
        {}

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

        public String DisplayString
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

        /**
        * Schould the consistency job.
        */
        public void CheckConsistency()
        {
            // Checks UId, then RefId, then layer; the first missing one throws NetException. A
            // reference lacking all three therefore reports "missing UId".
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

        /**
        * Copy all member attributes to serializer, if not null.
        */
        public bool CopyTo(
            IExchangeReferenceV14 referenceSerializer)
        {
            // retVal stays true and the Add results are ignored, so the method returns true
            // regardless of the serializer's answers.
            bool retVal = true;

            if (m_UId.HasValue)
            {
                referenceSerializer.AddUId(m_UId.Value);
            }
            if (m_RefId.HasValue)
            {
                // The RefId property is written through AddIdentRefId.
                referenceSerializer.AddIdentRefId(m_RefId.Value);
            }
            // The display string is written unconditionally, even when null, unlike the nullable
            // values around it.
            referenceSerializer.AddDisplayName(m_DisplayString);
            if (m_ConversionType.HasValue)
            {
                referenceSerializer.AddConversionType(m_ConversionType.Value);
            }
            if (m_Layer.HasValue)
            {
                referenceSerializer.AddLayer(m_Layer.Value);
            }
            return retVal;
        }

        private int? m_UId;
        private int? m_RefId;
        private String m_DisplayString;
        private ConversionType? m_ConversionType;
        private ElementLayer? m_Layer;
    }
}
