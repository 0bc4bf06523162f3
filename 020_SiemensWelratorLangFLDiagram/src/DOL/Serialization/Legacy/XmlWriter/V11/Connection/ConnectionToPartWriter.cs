using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Connection
{
    /// <summary>
    /// Writes the attributes of a PCon element; the wire writer opens and closes the element
    /// itself.
    /// </summary>
    internal class ConnectionToPartWriter : ConnectionToPartDataV11, IConnectionWriter
    {
        #region IConnectionWriter
        public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
        {
            bool success = true;

            // Writing the connection name
            string ConnectionNameString = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(ConnectionName);
            xmlWriter.WriteAttributeString("PinName", ConnectionNameString);

            // Writing the PartUId of the connected part if available
            if (PartUId.HasValue)
            {
                xmlWriter.WriteAttributeString("UId", PartUId.Value.ToString());
            }

            // Writing the comment ID and the comment to the connection if it has a comment
            WriteCommentAttributes(xmlWriter, this);

            return success;
        }

        internal static bool WriteCommentAttributes(System.Xml.XmlWriter xmlWriter, ConnectionToPartDataV11 connectionToPartData)
        {
            bool success = true;

            bool dictStringExists = connectionToPartData.CommentString != null;
            // A non-null comment string forces DictId to be written too. If CommentId has no value
            // then, no DictId is written.
            if (connectionToPartData.CommentId.HasValue && (connectionToPartData.CommentId.Value > 0 || dictStringExists))
            {
                // A CommentId of 0 or less with no string writes no DictId attribute.
                xmlWriter.WriteAttributeString("DictId", connectionToPartData.CommentId.Value.ToString());
            }
            // Null means no comment, but an empty string is still written as DictString="".
            if (dictStringExists)
            {
                xmlWriter.WriteAttributeString("DictString", connectionToPartData.CommentString);
            }
            return success;
        }
        #endregion

    }
}
