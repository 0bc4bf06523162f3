/*
 * Writes a wire's connection to a call-part parameter as attributes: UId when the part id is set,
 * ParaNum from the connection name, then the DictId and DictString rules shared with part
 * connections.
 */
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection
{
	internal class ConnectionToCallPartParameterWriterV14 : ConnectionToCallPartParameterDataV14, IConnectionWriterV14
	{
		public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
		{
			bool result = true;
			if (this.PartUId != null)
			{
				xmlWriter.WriteAttributeString("UId", base.PartUId.Value.ToString());
			}
			xmlWriter.WriteAttributeString("ParaNum", base.ConnectionName);
			ConnectionToPartWriterV14.WriteCommentAttributes(xmlWriter, this);
			return result;
		}
	}
}
