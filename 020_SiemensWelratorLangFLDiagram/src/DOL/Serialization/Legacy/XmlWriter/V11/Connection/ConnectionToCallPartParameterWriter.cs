using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Connection
{
    /// <summary>
    /// Writes a call-parameter connection; the element name CCon is written by the wire writer
    /// before this is called.
    /// </summary>
    internal class ConnectionToCallPartParameterWriter : ConnectionToCallPartParameterDataV11, IConnectionWriter
    {
        #region IConnectionWriter
        public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
        {
            bool success = true;

            // Writing the connection name
            string ConnectionNameString = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(ConnectionName);
            xmlWriter.WriteAttributeString("ParaNum", ConnectionNameString);

            // Writing the PartUId of the call parameter if available
            if (PartUId.HasValue)
            {
                xmlWriter.WriteAttributeString("UId", PartUId.Value.ToString());
            }

            // Writing the comment ID and the comment to the connection if it has a comment
            ConnectionToPartWriter.WriteCommentAttributes(xmlWriter, this);
            
            return success;
        }
        #endregion



    }






}
