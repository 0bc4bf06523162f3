using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Connection
{
    /// <summary>
    /// Class to write all Reference element header data into an xml file
    /// </summary>    
    internal class ConnectionToReferenceWriterV12 : ConnectionToReferenceDataV12, IConnectionWriterV12
    {
        #region Methods

        /// <summary>
        /// Writes the neccessary attributes to the stream
        /// </summary>
        public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
        {
            bool bSucess = true;

            // Only the referenced UId is written. Reference connections carry no pin name or
            // comment attributes.
            xmlWriter.WriteAttributeString("UId", ReferenceUId.ToString());

            return bSucess;
        }

        #endregion
    }
}
