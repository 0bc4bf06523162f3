using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Connection
{
    /// <summary>
    /// This class writes ConnectionToCallPartParameter data to an XML file
    /// </summary>
    internal class ConnectionToCallPartParameterWriterV12
        : ConnectionToCallPartParameterDataV12, IConnectionWriterV12
    {

        #region Methods

        /// <summary>
        /// Method to write important connection informations when a call is part of a wire
        /// </summary>
        /// <param name="xmlWriter">the initialized xml writer</param>
        /// <returns>True if succeeded, otherwise False</returns>
        public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
        {
            bool bSucess = true;

            string parameterNumber = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(ConnectionName);
            // ConnectionName is written as the ParaNum attribute, not as PinName like a plain part
            // connection.
            xmlWriter.WriteAttributeString("ParaNum", parameterNumber);

            if(PartUId != null)
            {
                xmlWriter.WriteAttributeString("UId", PartUId.Value.ToString());
            }

            // Attribute for comments
            ConnectionToPartWriterV12.WriteCommentAttributes(xmlWriter, this);

            return bSucess;
        }

        #endregion
    }
}
