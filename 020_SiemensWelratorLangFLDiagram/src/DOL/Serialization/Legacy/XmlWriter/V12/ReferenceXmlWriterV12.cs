/*
 * Collects the attributes of one reference element into a ReferenceDataV12 container through the
 * Add methods, then writes them as a single ORef element when WriteXml is invoked through
 * IWriteXmlV12. The XML writer comes from the dependency held by SerializerBaseV12. All Add calls
 * must come before writing, and the UId and RefId in particular must have been set by then.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    /// <summary>
    /// Class to write all Reference element header data into an xml file
    /// </summary>    
    internal class ReferenceXmlWriterV12 : SerializerBaseV12, IExchangeReferenceV12, IWriteXmlV12
    {
        #region Members

        /// <summary>
        /// Holds every value received through the Add methods until WriteXml runs; the constructor
        /// creates it empty.
        /// </summary>
        private ReferenceDataV12 m_ReferenceData;

        #endregion

        #region Construction

        public ReferenceXmlWriterV12(IDependencyV12 dependency)
            : base(dependency)
        {
            m_ReferenceData = new ReferenceDataV12();
        }

        #endregion

        #region Methods

        private bool WriteXml()
        {
            bool bSuccess = true;

            // The consistency check runs before WriteStartElement, so it sees the collected data
            // before any part of the ORef element reaches the stream.
            m_ReferenceData.CheckConsistency();

            // <ORef
            XmlWriter.WriteStartElement("ORef"); 

             // UId and RefId are read through Value, so AddUId and AddIdentRefId must have been
             // called first; otherwise these lines throw.
             XmlWriter.WriteAttributeString("UId", m_ReferenceData.UId.Value.ToString());
             XmlWriter.WriteAttributeString("RefId", m_ReferenceData.RefId.Value.ToString());

             // A null or empty display string produces no DisplayName attribute at all.
             if(!string.IsNullOrEmpty(m_ReferenceData.DisplayString))
             {
                 XmlWriter.WriteAttributeString("DisplayName", m_ReferenceData.DisplayString);
             }

             // Layer None is left out, so a reader sees no Layer attribute for it; any other layer
             // is written as its enum name.
             if(m_ReferenceData.Layer != ElementLayer.None)
             {
                 XmlWriter.WriteAttributeString("Layer", m_ReferenceData.Layer.ToString());
             }
             // />
             XmlWriter.WriteEndElement(); // </ORef>             

            return bSuccess;
        }

        bool IWriteXmlV12.WriteXml()
        {
            return WriteXml();
        }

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
