using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Singleton to create xml trees from pvc content provider
    /// </summary>
    internal class PvcContentProvider : IPvcContentProvider
    {
        #region Constants
        private const string s_NameSpacePrefix = "pvc";
        private const string s_TreeNodeElementName = "TreeNode";
        #endregion
        #region Static Methods
        private static PvcContentProvider s_Instance;
        /// <summary>
        /// Created on first use; the lazy creation has no locking.
        /// </summary>
        public static PvcContentProvider Instance => s_Instance ?? (s_Instance = new PvcContentProvider());
        #endregion Static Methods

        #region Private Methods
        private readonly Dictionary<string, string[]> m_TreeNodeAttributesDictionary;
        private readonly string m_TreeHierarchyXPath = "pvc:PropertiesDialogData/pvc:PropertiesDialogs/pvc:TreeHierarchy";
        private readonly string[] m_TreeNodeAttributeNames = { "nodeID", "text", "linkPage" };

        private PvcContentProvider()
        {
            // Each entry holds the values for nodeID, text and linkPage, in the order of
            // m_TreeNodeAttributeNames.
            m_TreeNodeAttributesDictionary = new Dictionary<string, string[]>
            {
                {"TreeNodeConfiguration",new [] {"TreeNodeConfiguration", "Resource.Node_Configuration", "Configuration"}},
                {"TreeNodeSignals",new [] {"TreeNodeSignals", "Resource.Page_Signals", "Signals"}},
                {"TreeNodeEvents",new [] {"TreeNodeEvents", "Resource.Page_Events", "Events"}},
                {"TreeNodeRecording",new [] {"TreeNodeRecording", "Resource.Page_Recording", "Recording"}},
                {"TreeNodeSampling",new [] {"TreeNodeSampling", "Resource.Page_Sampling", "Sampling"}},
                {"TreeNodeTrigger",new [] {"TreeNodeTrigger", "Resource.Page_Trigger", "Trigger"}},
                {"TreeNodeTraceToCard",new [] {"TreeNodeTraceToCard", "Resource.Page_TraceToCard","TraceToCard"}},
                {"TreeNodeLtt",new [] {"TreeNodeLtt", "Resource.Page_Ltt","Ltt"}}
            };
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Adds tree nodes to Xml document and append it by nodes recursively according to the parent nodes.
        /// </summary>
        /// <param name="document">The Xml document.</param>
        /// <param name="treeNodeWithParents">Tree node names, each followed by the name of its parent node.</param>
        public void AddTreeNodesToXml(XmlDocument document, IEnumerable<String[]> treeNodeWithParents)
        {
            Editor.Common.ExceptionHelper.ThrowIfNull( document, "document" );

            // A document without a root element is left unchanged.
            if (document.DocumentElement != null)
            {
                var nameSpaceUri = document.DocumentElement.NamespaceURI;
                XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(document.NameTable);
                // XPath queries need the "pvc" prefix bound to the root namespace to match the
                // dialog elements.
                nameSpaceManager.AddNamespace(s_NameSpacePrefix, nameSpaceUri);

                foreach (string[] treeNode in treeNodeWithParents)
                {
                    // Entries with fewer than two names have no parent and are skipped.
                    if (treeNode.Length > 1)
                    {
                        AddNodeToDocument(document, nameSpaceManager, treeNode[0], treeNode[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Add a node to a document
        /// </summary>
        /// <param name="document">The document in which the node shall be added</param>
        /// <param name="namespaceManager">Object for resolving XML namespaces</param>
        /// <param name="treeNode">Name of the new node</param>
        /// <param name="parentTreeNodeName">Name of the parent node</param>
        public void AddNodeToDocument(XmlDocument document, XmlNamespaceManager namespaceManager, string treeNode, string parentTreeNodeName = "")
        {
            var editTreeNodeXpath = m_TreeHierarchyXPath;
            if (!string.IsNullOrEmpty(parentTreeNodeName))
            {
                // Searches the whole tree hierarchy for the parent by nodeID, so nesting depth
                // does not matter.
                editTreeNodeXpath = editTreeNodeXpath + "//pvc:TreeNode[@nodeID='" + parentTreeNodeName + "']";
            }

            // Without a parent name the new node goes directly under the tree hierarchy element.
            var parentNode = document.SelectSingleNode(editTreeNodeXpath, namespaceManager);
            var treeNodeConfiguration = CreateXmlTreeNode(document, treeNode);

            // If the parent is not found, the created node is dropped and the document stays
            // unchanged.
            if (parentNode == null || treeNodeConfiguration == null)
            {
                return;
            }

            parentNode.AppendChild(treeNodeConfiguration);
        }

        /// <summary>
        /// Creates Xml tree node by name.
        /// </summary>
        /// <param name="document">Xml document in which node shall be created.</param>
        /// <param name="treeNodeName">Name of Tree Node</param>
        /// <returns>The xml node</returns>
        public XmlNode CreateXmlTreeNode(XmlDocument document, string treeNodeName)
        {
            Editor.Common.ExceptionHelper.ThrowIfNull( document, "document" );
            Editor.Common.ExceptionHelper.ThrowIfNull( document.DocumentElement, "document.DocumentElement" );
            XmlNode treeNodeConfiguration = null;
            // Unknown names give null, and no element is created.
            if(m_TreeNodeAttributesDictionary.TryGetValue(treeNodeName, out string[] treeNodeAttributeValues))
            {
                treeNodeConfiguration = document.CreateNode(XmlNodeType.Element, s_TreeNodeElementName, document.DocumentElement?.NamespaceURI);
                for(int i = 0; i < m_TreeNodeAttributeNames.Length; i++)
                {
                    var treeNodeAttributeConfiguration = document.CreateAttribute(m_TreeNodeAttributeNames[i]);
                    treeNodeAttributeConfiguration.Value = treeNodeAttributeValues[i];
                    treeNodeConfiguration.Attributes?.Append(treeNodeAttributeConfiguration);
                }
            }
            return treeNodeConfiguration;
        }
        #endregion Public Methods
    }
}
