/*
 * Writes a wire's connection to a part pin as attributes of the element the caller has opened, and
 * provides the comment-attribute helper that the call-parameter writer reuses.
 */
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection
{
	internal class ConnectionToPartWriterV14 : ConnectionToPartDataV14, IConnectionWriterV14
	{
		public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
		{
			bool result = true;
			if (this.PartUId != null)
			{
				xmlWriter.WriteAttributeString("UId", base.PartUId.Value.ToString());
			}
			xmlWriter.WriteAttributeString("PinName", base.ConnectionName);
			ConnectionToPartWriterV14.WriteCommentAttributes(xmlWriter, this);
			return result;
		}

		/// <summary>
		/// Worked cases: CommentId 5 with no string gives only DictId="5"; CommentId 0 with no
		/// string gives nothing; CommentId 0 with a string gives DictId="0" plus DictString. A null
		/// CommentId never yields DictId, but a non-null string still yields DictString.
		/// </summary>
		internal static bool WriteCommentAttributes(System.Xml.XmlWriter xmlWriter, ConnectionToPartDataV14 connectionToPartData)
		{
			bool result = true;
			bool hasCommentString = connectionToPartData.CommentString != null;
			// A comment string forces DictId to be written as well, whenever a CommentId is set.
			if (connectionToPartData.CommentId != null && (connectionToPartData.CommentId.Value > 0 || hasCommentString))
			{
				xmlWriter.WriteAttributeString("DictId", connectionToPartData.CommentId.Value.ToString());
			}
			if (hasCommentString)
			{
				xmlWriter.WriteAttributeString("DictString", connectionToPartData.CommentString);
			}
			return result;
		}
	}
}
