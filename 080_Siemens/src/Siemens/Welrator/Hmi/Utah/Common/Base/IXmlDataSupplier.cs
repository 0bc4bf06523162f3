using System.Xml;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Reads the XML descriptions of the frame's resources.
	/// </summary>
	public interface IXmlDataSupplier
	{
		XmlNodeList GetNodesWithTagName(string fileName, string tagName);
		XmlNodeList GetNodesWithTagNameFromString(string xml, string tagName);
		/// <summary>The first child node of the name; null for none.</summary>
		XmlNode ExtractNodeFromNode(XmlNode node, string name);
	}
}
