using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Connection
{
    /// <summary>
    /// This class writes PartConnectionData data to an XML file
    /// </summary>
    internal class ConnectionToPartWriterV12
        : ConnectionToPartDataV12, IConnectionWriterV12
    {

        #region Methods

        /// <summary>
        /// Method to write important connection informations
        /// </summary>
        /// <param name="xmlWriter">the initialized xml writer</param>
        /// <returns>True if succeeded, otherwise False</returns>
        public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
        {
            bool bSucess = true;
            
            // The name is encoded with the editor's own helper before XmlWriter applies its normal
            // attribute escaping.
            string pinName = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(ConnectionName);
            xmlWriter.WriteAttributeString("PinName", pinName);

            if(PartUId != null)
            {
                xmlWriter.WriteAttributeString("UId", PartUId.Value.ToString());
            }

            // Attribute for comments
            WriteCommentAttributes(xmlWriter,this);

            return bSucess;
        }

        /// <summary>
        /// Method to write important comment informations
        /// </summary>
        /// <param name="xmlWriter">the initialized xml writer</param>
        /// <returns>True if succeeded, otherwise False</returns>
        internal static bool WriteCommentAttributes(System.Xml.XmlWriter xmlWriter, ConnectionToPartDataV12 connectionToPartData)
        {
            bool bSucess = true;

            // Only null counts as no comment, so an empty string still writes DictString="".
            bool containsCommentString = (connectionToPartData.CommentString != null);
            // Write CommentId when a valid or an empty ID is present, whether with or without a valid CommentString.
            if(connectionToPartData.CommentId.HasValue && ((connectionToPartData.CommentId.Value > 0) || containsCommentString))
            {
                // A null CommentId writes no DictId, even if CommentString is set.
                xmlWriter.WriteAttributeString("DictId", connectionToPartData.CommentId.Value.ToString());
            }

            // Write CommentString if it does not contain null.  Empty string is acceptable.
            if(containsCommentString)
            {
                xmlWriter.WriteAttributeString("DictString", connectionToPartData.CommentString);
            }

            return bSucess;
        }

        #endregion
    }
}
