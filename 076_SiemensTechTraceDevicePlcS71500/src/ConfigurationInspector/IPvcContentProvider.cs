/*
 * Adds tree nodes to an XmlDocument in three ways: in batches of string arrays, as one node under
 * a named parent found through a namespace manager, or as a bare created node.
 */
using System.Collections.Generic;
using System.Xml;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    internal interface IPvcContentProvider
    {
        void AddTreeNodesToXml(XmlDocument document, IEnumerable<string[]> treeNodeWithParents);
        void AddNodeToDocument(XmlDocument document, XmlNamespaceManager namespaceManager, string treeNode, string parentTreeNodeName);
        XmlNode CreateXmlTreeNode(XmlDocument document, string treeNodeName);
    }
}
