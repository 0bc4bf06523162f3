/*
 * Writes a wire's connection to an operand reference as a single UId attribute holding the
 * reference's id; it writes no comment attributes and always returns true.
 */
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection
{
	internal class ConnectionToReferenceWriterV14 : ConnectionToReferenceDataV14, IConnectionWriterV14
	{
		public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
		{
			bool result = true;
			xmlWriter.WriteAttributeString("UId", base.ReferenceUId.ToString());
			return result;
		}
	}
}
