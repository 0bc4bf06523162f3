/*
 * Collects the values of one reference through the IExchangeReferenceV11 Add methods and writes
 * them as a single empty ORef element when IWriteXmlV11.WriteXml is called. The Add methods only
 * store values in m_ReferenceData, so all of them must be called before writing.
 */
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class ReferenceXmlWriterV11 : SerializerBaseV11, IExchangeReferenceV11, IWriteXmlV11
    {
        private ReferenceDataV11 m_ReferenceData = new ReferenceDataV11();


        public ReferenceXmlWriterV11(IDependencyV11 dependency) : base(dependency)
        {
        }

        /// <summary>
        /// UId and RefId are read through .Value, so AddUId and AddIdentRefId must have been called
        /// first. CheckConsistency runs before anything is written.
        /// </summary>
        private bool WriteXml()
        {
            bool success = true;
            m_ReferenceData.CheckConsistency();

            // write opening tag
            XmlWriter.WriteStartElement("ORef");

            // write Uid
            XmlWriter.WriteAttributeString("UId", m_ReferenceData.UId.Value.ToString());
            // write referenced IdentRefId            
            XmlWriter.WriteAttributeString("RefId", m_ReferenceData.RefId.Value.ToString());

            // A null or empty display name produces no DisplayName attribute.
            if (!string.IsNullOrEmpty(m_ReferenceData.DisplayString))
            {
                XmlWriter.WriteAttributeString("DisplayName", m_ReferenceData.DisplayString);
            }

            // The Background layer is the omitted default. Any other layer is written by its enum
            // name, for example Layer="Foreground" if such a member exists.
            if (m_ReferenceData.Layer != ElementLayer.Background)
            {
                XmlWriter.WriteAttributeString("Layer", m_ReferenceData.Layer.ToString());
            }

            XmlWriter.WriteEndElement();
            return success;
        }


        #region IWriteXmlV11
        bool IWriteXmlV11.WriteXml()
        {
            return WriteXml();
        }
        #endregion

        #region IExchangeReferenceV11
        public bool AddUId(int uId)
        {
            bool success = true;
            m_ReferenceData.UId = uId;
            return success;
        }

        public bool AddIdentRefId(int refId)
        {
            bool success = true;
            m_ReferenceData.RefId = refId;
            return success;
        }

        public bool AddDisplayName(string displayString)
        {
            bool success = true;
            m_ReferenceData.DisplayString = displayString;
            return success;
        }

        /// <summary>
        /// Stored in m_ReferenceData; WriteXml emits no attribute for it.
        /// </summary>
        public bool AddConversionType(ConversionType conversionType)
        {
            bool success = true;
            m_ReferenceData.ConversionType = conversionType;
            return success;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;
            m_ReferenceData.Layer = layer;
            return success;
        }
        #endregion
    }
}
