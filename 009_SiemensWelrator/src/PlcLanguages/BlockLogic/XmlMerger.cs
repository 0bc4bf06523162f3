namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.Basics.IO;
    using Siemens.Automation.Basics.Xml;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// Class to merge a content or schema XML data with another XML data
    /// </summary>
    internal sealed class XmlMerger
    {
        #region Private members

        /// <summary>
        /// Map between a valid positioning XPath in the merge document and an XPath returning a set of children
        /// to insert at the valid positioning XPath
        /// </summary>
        private readonly PEDictionary<string, string> m_NodesToMerge = new PEDictionary<string, string>();

        #endregion

        #region Members

        private XmlNamespaceManager m_NamespaceManager;
        private SecureXmlDocument m_MergedDocument;
        private string m_XmlSchema = "";
        private string m_XmlNamespace = "";
        private string m_Caller = "";
        private bool m_EmbeddedXml;
        private bool m_EmbeddedSchema;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public XmlMerger()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property to setup flag to indicate XML data read from stream
        /// </summary>
        public bool EmbeddedXml
        {
            get { return m_EmbeddedXml; }
            set { m_EmbeddedXml = value; }
        }

        /// <summary>
        /// Property to setup flag to indicate XML schema read from stream
        /// </summary>
        public bool EmbeddedSchema
        {
            get { return m_EmbeddedSchema; }
            set { m_EmbeddedSchema = value; }
        }

        /// <summary>
        /// Property to setup XML schema
        /// </summary>
        public string XmlSchema
        {
            get { return m_XmlSchema; }
            set { m_XmlSchema = value; }
        }

        /// <summary>
        /// Property to get map between positioning XPath in originQuery document and an XPath
        /// returning a set of children to insert at the positioning XPath
        /// </summary>
        public PEDictionary<string, string> MergeNodes
        {
            get { return m_NodesToMerge; }
        }

        /// <summary>
        /// Property to get the merged XML document
        /// </summary>
        public XmlDocument MergedDocument
        {
            get { return m_MergedDocument; }
        }

        /// <summary>
        /// Property to get the merged XML
        /// </summary>
        public string Xml
        {
            get { return m_MergedDocument.OuterXml; }
        }

        /// <summary>
        /// Property to get the XML name table
        /// </summary>
        public XmlNameTable NameTable
        {
            get { return m_MergedDocument.NameTable; }
        }

        /// <summary>
        /// Property to setup the caller of this object
        /// </summary>
        public string Caller
        {
            get { return m_Caller; }
            set { m_Caller = value; }
        }

        #endregion

        #region Public

        /// <summary>
        /// Method to load the XML data into which further XML data will be merged
        /// </summary>
        public void Load(object xmlData, string xmlSchema, string prefix, string xmlNamespace)
        {
            if (xmlData == null)
            {
                throw new BlockLogicException("Null reference is not allowed for object xmlData");
            }

            // A string, a PlatformStream or any kind of Stream passes this check; other types are
            // rejected.
            if (xmlData.GetType() != typeof(string) && xmlData.GetType() != typeof(PlatformStream) && !(xmlData is Stream))
            {
                throw new BlockLogicException("For object xmlData an invalid data type has been used");
            }

            XmlTextReader xmlTextReader;
            Stream stream = xmlData as Stream;

            if (stream != null)
            {
                xmlTextReader = SecureXmlTextReader.Create(stream);
            }
            //Sometimes it's necessary to read data from embedded file
            else if (m_EmbeddedXml)
            {

                // With EmbeddedXml set, a string is a manifest resource name in the
                // BlockLogicResource assembly rather than a file path; a missing resource yields a
                // null stream for the reader.
                xmlTextReader = SecureXmlTextReader.Create(BlockLogicResource.Assembly.GetManifestResourceStream(xmlData.ToString()));
            }
            else
            {
                xmlTextReader = SecureXmlTextReader.Create(xmlData.ToString());
            }
            m_XmlNamespace = xmlNamespace;

            // The prefix is registered on the reader's name table so that the XPath queries in
            // MergeXml resolve it, for example "mstns", against this namespace; queries with any
            // other prefix will not match.
            m_NamespaceManager = new XmlNamespaceManager(xmlTextReader.NameTable);
            m_NamespaceManager.AddNamespace(prefix, xmlNamespace);

            m_MergedDocument = new SecureXmlDocument();

            try
            {
                m_MergedDocument.Load(xmlTextReader);
            }
            finally
            {
                xmlTextReader.Close();
            }
            // The schema must be stored before validating, because ValidateXmlDocument reads
            // m_XmlSchema and skips validation when it is empty.
            m_XmlSchema = xmlSchema;
            ValidateXmlDocument(m_MergedDocument);
        }

        /// <summary>
        /// Method to merge xml from two files
        /// </summary>
        public void MergeXmlFile(string xmlMergeFile)
        {
            // MergeNodes must be filled before merging; an empty map throws, while a null or empty
            // file name below is silently ignored.
            if (m_NodesToMerge.Count == 0)
            {
                throw new BlockLogicException("There are no nodes to be merged");
            }

            if (String.IsNullOrEmpty(xmlMergeFile))
            {
                return;
            }

            XmlTextReader xmlTextReader;
            //Sometimes it's necessary to read data from embedded file
            if (m_EmbeddedXml)
            {
                xmlTextReader = SecureXmlTextReader.Create(BlockLogicResource.Assembly.GetManifestResourceStream(xmlMergeFile));
            }
            else
            {
                xmlTextReader = SecureXmlTextReader.Create(xmlMergeFile);
            }
            // The reader is closed whether or not the merge succeeds.
            try
            {
                MergeXml(xmlTextReader);
            }
            finally
            {
                xmlTextReader.Close();
            }
        }

        /// <summary>
        /// Method to update the Tooltips of the nodes in the merged XML with the corresponding Tooltips
        /// from the dictionary
        /// </summary>
        public void UpdateTooltips(IDictionary<string, string> tooltipMap)
        {
            //Handle tooltip type for all tooltips
            XmlNodeList nodelist = m_MergedDocument.SelectNodes("//ToolTipInfo/CascadedText/text()");
            if (nodelist != null)
            {
                foreach (XmlNode node in nodelist)
                {
                    string texttype;
                    // Each CascadedText value is used as a key and replaced in place; values
                    // without an entry in the map stay unchanged.
                    if (tooltipMap.TryGetValue(node.Value, out texttype))
                    {
                        node.Value = texttype;
                    }
                }
            }
        }

        /// <summary>
        /// Method to set up an icon for the failsafe flag in the property view.
        /// </summary>
        public void AddFailsafeIconToPropertyViewControl()
        {
            // The failsafe control only applies to the property view description, so other callers
            // leave the document untouched.
            if (m_Caller != "PvcContentDescriptionFactory")
            {
                return;
            }

            //Generate a new element with the needed attributes and sub nodes.
            var newControlNode = m_MergedDocument.CreateElement("Control");
            var idNode = m_MergedDocument.CreateAttribute("controlId");
            idNode.Value = "statusIconControlFailsafe";
            var typeNode = m_MergedDocument.CreateAttribute("type");
            typeNode.Value = "StatusIconControl";
            newControlNode.Attributes.Append(idNode);
            newControlNode.Attributes.Append(typeNode);

            //Add tooltip info to the node.
            var tooltipInfoNode = m_MergedDocument.CreateElement("ToolTipInfo");
            var tooltipTextForType = m_MergedDocument.CreateElement("ToolTipText");
            var tooltipCascadedText = m_MergedDocument.CreateElement("CascadedText");
            tooltipTextForType.InnerText = "Resource.TooltipType";
            tooltipCascadedText.InnerText = "oh-hlp:CTPLC/2002062";
            tooltipInfoNode.AppendChild(tooltipTextForType);
            tooltipInfoNode.AppendChild(tooltipCascadedText);

            //Add the failsafe icon to the control
            var propertiesNode = m_MergedDocument.CreateElement("Properties");
            var propertyNameNode = m_MergedDocument.CreateAttribute("name");
            propertyNameNode.Value = "Image";
            var valueNode = m_MergedDocument.CreateAttribute("value");
            valueNode.Value = "Resource.ICO_PE_StatusFailsafe";
            propertiesNode.Attributes.Append(propertyNameNode);
            propertiesNode.Attributes.Append(valueNode);

            //Append all needed nodes.
            newControlNode.AppendChild(tooltipInfoNode);
            newControlNode.AppendChild(propertiesNode);

            //Get the existing controlUnits and add new control into the matching controlUnit
            XmlNodeList controlUnitNodeList = m_MergedDocument.GetElementsByTagName("ControlUnit");

            foreach (XmlNode controlUnitNode in controlUnitNodeList)
            {
                // Assumes every ControlUnit has a first child carrying a controlId attribute; a
                // unit without one throws. Only the first unit led by "labelType" receives the
                // control.
                if (controlUnitNode.FirstChild.Attributes["controlId"].Value.Equals("labelType", StringComparison.CurrentCultureIgnoreCase))
                {
                    controlUnitNode.AppendChild(newControlNode);
                    // Returning here matters because an XmlNode can have only one parent;
                    // appending the same node again would move it instead of copying it.
                    return;
                }
            }
        }

        /// <summary>
        /// Method to merge xml from file and memory stream
        /// </summary>
        public XmlDocument MergeXmlStream(Stream xmlStream)
        {
            if (m_NodesToMerge.Count == 0)
            {
                throw new BlockLogicException("There are no nodes to be merged");
            }

            // Unlike MergeXmlFile, a null stream returns null rather than being ignored, so
            // callers must check the result.
            if (xmlStream == null)
            {
                return null;
            }
            XmlTextReader xmlTextReader = SecureXmlTextReader.Create(xmlStream);
            XmlDocument xmlMergeDoc;
            try
            {
                xmlMergeDoc = MergeXml(xmlTextReader);
            }
            finally
            {
                xmlTextReader.Close();
            }
            return (xmlMergeDoc);
        }

        /// <summary>
        /// Method to validate XML against provided schema
        /// </summary>
        public void ValidateXmlDocument(XmlDocument xmlDocument)
        {
            if (String.IsNullOrEmpty(m_XmlSchema))
            {
                return;
            }

            // Schemas are added only once per document; a later change to XmlSchema has no effect
            // on a document that already holds a schema.
            if (xmlDocument.Schemas.Count == 0)
            {
                if (m_EmbeddedSchema)
                {
                    xmlDocument.Schemas.Add(m_XmlNamespace, SecureXmlTextReader.Create(BlockLogicResource.Assembly.GetManifestResourceStream(m_XmlSchema)));
                }
                else
                {
                    xmlDocument.Schemas.Add(m_XmlNamespace, m_XmlSchema);
                }
            }

            // A null handler makes any validation error throw an XmlSchemaValidationException
            // instead of being reported.
            xmlDocument.Validate(null);
        }

        /// <summary>
        /// Method to save the XML file
        /// </summary>
        public void Save(string output)
        {
            XmlTextWriter xmlTextWriter = new XmlTextWriter(output, System.Text.Encoding.UTF8);
            m_MergedDocument.Save(xmlTextWriter);
            xmlTextWriter.Close();
        }

        #endregion

        #region Private

        /// <summary>
        /// Method to merge xml from xmlTextreader
        /// </summary>
        private XmlDocument MergeXml(XmlTextReader xmlTextReader)
        {
            SecureXmlDocument xmlMergeDoc;

            xmlMergeDoc = new SecureXmlDocument();
            xmlMergeDoc.Load(xmlTextReader);

            // The incoming document is validated against the same schema as the base before
            // anything is copied, so an invalid file throws without changing the merged document.
            ValidateXmlDocument(xmlMergeDoc);

            // Each key selects a merge rule by caller and name; the dictionary value is the XPath
            // of the parent under which children are inserted in both documents.
            foreach (string currentNodeToMergeKey in m_NodesToMerge.Keys)
            {
                string nodeXPathString = m_NodesToMerge[currentNodeToMergeKey];
                XmlNode nodeToMerge = m_MergedDocument.SelectSingleNode(nodeXPathString, m_NamespaceManager);

                #region Handling the case that the LanguageDefintion nodes don't exist in the resulting file

                if (Caller == "CompilerDescriptionService" && currentNodeToMergeKey == "LanguageDefinitions")
                {
                    // Assumes the merge document contains the LanguageDefinitions parent and the
                    // base contains nodeToMerge; if either is missing this throws.
                    foreach (XmlNode node in xmlMergeDoc.SelectSingleNode(nodeXPathString, m_NamespaceManager).
                                                         SelectNodes("mstns:ProgrammingLanguage", m_NamespaceManager))
                    {
                        // Nodes from another document must be imported before appending;
                        // ImportNode with deep true already copies, so the result belongs to
                        // m_MergedDocument.
                        XmlNode cloneNode = node.CloneNode(true);
                        cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                        nodeToMerge.AppendChild(cloneNode);
                    }
                }
                #endregion
                #region Handling the case, that CompileUnitDefinition nodes are inside the xPath /mstns:CompileDescriptions/mstns:CompileUnitDefinitions
                else if (Caller == "CompilerDescriptionService" && currentNodeToMergeKey == "CompileUnitDefinitions")
                {
                    XmlNode list = xmlMergeDoc.SelectSingleNode(nodeXPathString, m_NamespaceManager);

                    if (list != null)
                    {
                        XmlNodeList nodes = list.SelectNodes("mstns:CompileUnit", m_NamespaceManager);

                        // When the base has no CompileUnitDefinitions, the whole list is copied
                        // under the root; otherwise only its CompileUnit children are appended.
                        if (nodeToMerge == null)
                        {
                            XmlNode compileUnitList = m_MergedDocument.SelectSingleNode("/mstns:CompileDescriptions", m_NamespaceManager);
                            XmlNode cloneNode = list.CloneNode(true);
                            cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                            compileUnitList.AppendChild(cloneNode);
                        }
                        else
                        {
                            foreach (XmlNode node in nodes)
                            {
                                XmlNode cloneNode = node.CloneNode(true);
                                cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                                nodeToMerge.AppendChild(cloneNode);
                            }
                        }
                    }
                }
                #endregion
                #region Handling the case that TargetList nodes are contained in both files
                else if (Caller == "CompilerDescriptionService" && currentNodeToMergeKey == "TargetList")
                {
                    foreach (XmlNode targetNode in xmlMergeDoc.SelectSingleNode(nodeXPathString, m_NamespaceManager).SelectNodes("mstns:Target", m_NamespaceManager))
                    {
                        //Append the target unless a target with the same Group and Family already exists
                        bool isToAppend = true;

                        // The Group attribute is required here; a Target without it throws. A
                        // missing Family counts as an empty string, so it matches another Target
                        // that also lacks Family.
                        string groupValue = targetNode.Attributes["Group"].Value;
                        string familyValue = String.Empty;

                        if (targetNode.Attributes["Family"] != null)
                        {
                            familyValue = targetNode.Attributes["Family"].Value;
                        }

                        foreach (XmlNode node in m_MergedDocument.SelectNodes("/mstns:CompileDescriptions/mstns:TargetList/mstns:Target", m_NamespaceManager))
                        {
                            string currentGroupValue = node.Attributes["Group"].Value;
                            string currentFamilyValue = String.Empty;

                            if (node.Attributes["Family"] != null)
                            {
                                currentFamilyValue = node.Attributes["Family"].Value;
                            }

                            if (groupValue == currentGroupValue && familyValue == currentFamilyValue)
                            {
                                isToAppend = false;

                                //Insert language definition at the begin
                                XmlNode previousNode = null;
                                foreach (XmlNode child in targetNode.SelectNodes("mstns:LanguageDefinition", m_NamespaceManager))
                                {
                                    XmlNode cloneNode = child.CloneNode(true);
                                    cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                                    // Each one follows the previous, so incoming A,B stay A,B
                                    // ahead of the existing children.
                                    if (previousNode == null)
                                        node.PrependChild(cloneNode);
                                    else
                                        node.InsertAfter(cloneNode, previousNode);
                                    previousNode = cloneNode;
                                }

                                //Append CompileUnitDefinition at the end
                                foreach (XmlNode child in targetNode.SelectNodes("mstns:CompileUnitDefinition", m_NamespaceManager))
                                {
                                    XmlNode cloneNode = child.CloneNode(true);
                                    cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                                    node.AppendChild(cloneNode);
                                }
                                //Only one configuration could be possible -> Jump out of loop
                                break;
                            }
                        }

                        if (isToAppend)
                        {
                            XmlNode cloneNode = targetNode.CloneNode(true);
                            cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                            nodeToMerge.AppendChild(cloneNode);
                        }
                    }
                }
                #endregion
                #region Handling the case that the TreeNode nodes don't exist in the resulting file

                else if (Caller == "PvcContentDescriptionFactory" && currentNodeToMergeKey == "TreeNode")
                {
                    XmlNodeList searchNodeList, baseNodeList;
                    searchNodeList = xmlMergeDoc.SelectNodes(nodeXPathString + "/mstns:" + currentNodeToMergeKey, m_NamespaceManager);

                    if (searchNodeList != null && searchNodeList.Count >= 1)
                    {
                        // nodeExist is reset for each search node, so every unmatched node is appended.
                        bool nodeExist = false;

                        baseNodeList = m_MergedDocument.SelectNodes(nodeXPathString + "/mstns:" + currentNodeToMergeKey, m_NamespaceManager);
                        if (baseNodeList != null && baseNodeList.Count >= 1)
                        {
                            //Step through every  node for both file and compare the node id if not existing in the resulting file append it.
                            foreach (XmlNode searchNode in searchNodeList)
                            {
                                nodeExist = false;
                                foreach (XmlNode node in baseNodeList)
                                {
                                    //Compare each tree node by its id and append the node if not existing in the resulting file
                                    if (searchNode.Attributes["nodeID"].Value == node.Attributes["nodeID"].Value)
                                    {
                                        nodeExist = true;
                                        break;
                                    }
                                }

                                if (!nodeExist)
                                {
                                    // Only searchNode is copied, so existing tree nodes are not
                                    // appended again.
                                    nodeToMerge.AppendChild(m_MergedDocument.ImportNode(searchNode, true));
                                }
                            }
                        }
                        else
                        {
                            AppendNode(currentNodeToMergeKey, xmlMergeDoc);
                        }
                    }
                }
                #endregion
                #region Handling the case that the Page nodes don't exist in the resulting file
                else if (Caller == "PvcContentDescriptionFactory" && currentNodeToMergeKey == "Page")
                {
                    XmlNodeList searchNodeList, baseNodeList;
                    searchNodeList = xmlMergeDoc.SelectNodes(nodeXPathString + "/mstns:" + currentNodeToMergeKey, m_NamespaceManager);

                    if (searchNodeList != null && searchNodeList.Count >= 1)
                    {
                        // As with TreeNode, the flag is reset per page, so new pages after a
                        // match are still appended.
                        bool nodeExist = false;

                        baseNodeList = m_MergedDocument.SelectNodes(nodeXPathString + "/mstns:" + currentNodeToMergeKey, m_NamespaceManager);
                        if (baseNodeList != null && baseNodeList.Count >= 1)
                        {
                            foreach (XmlNode searchNode in searchNodeList)
                            {
                                nodeExist = false;
                                //Compare each page node by its name and append the node if not existing in the resulting file
                                foreach (XmlNode node in baseNodeList)
                                {
                                    if (searchNode.Attributes["name"].Value == node.Attributes["name"].Value)
                                    {
                                        nodeExist = true;
                                        // Pages matched by name are merged section by section
                                        // instead of being duplicated.
                                        MergePageNodes(node, searchNode);
                                        break;
                                    }
                                }

                                if (!nodeExist)
                                {
                                    nodeToMerge.AppendChild(m_MergedDocument.ImportNode(searchNode, true));
                                }
                            }
                        }
                        else
                        {
                            AppendNode(currentNodeToMergeKey, xmlMergeDoc);
                        }
                    }
                }
                #endregion
                #region Handling the case that the node are to be switched in the resulting file
                else
                {
                    // All other keys simply append every matching child, with no duplicate check.
                    AppendNode(currentNodeToMergeKey, xmlMergeDoc);
                }
                #endregion
            }
            return (xmlMergeDoc);
        }

        /// <summary>
        /// Method to append the node to the merged xml
        /// </summary>
        private void AppendNode(string node, XmlDocument xmlMergeDoc)
        {
            String nodeXpathString = m_NodesToMerge[node];

            //select the node list. Step through all and compare with existing nodes
            XmlNodeList nodesToMerge = xmlMergeDoc.SelectNodes(nodeXpathString, m_NamespaceManager);
            // Children named like the key are appended from every matching parent in the merge
            // document to the first matching parent in the base; if the base has none, they are
            // dropped.
            for (int i = 0; i < nodesToMerge.Count; i++)
            {
                foreach (XmlNode childNode in nodesToMerge.Item(i).ChildNodes)
                {
                    // The comparison uses the qualified Name, so it matches only unprefixed
                    // elements whose name equals the key.
                    if (childNode.Name == node)
                    {
                        XmlNode cloneNode = childNode.CloneNode(true);
                        cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                        XmlNode nodeToCompare = m_MergedDocument.SelectSingleNode(nodeXpathString, m_NamespaceManager);

                        if (nodeToCompare != null)
                            nodeToCompare.AppendChild(cloneNode);
                    }
                }
            }
        }

        /// <summary>
        /// Method to merge page nodes in outputminfo and contentschematree together
        /// </summary>
        private void MergePageNodes(XmlNode pageNodeMain, XmlNode pageNodeNew)
        {
            //flag to indicate if sectio node was found in output and new page
            bool sectionNodeFound = false;

            //get all sections from outputmin info
            XmlNodeList sectionListMain = pageNodeMain.SelectNodes("Section");

            foreach (XmlNode newSectionNode in pageNodeNew.SelectNodes("Section"))
            {
                sectionNodeFound = false;
                // The base list is taken before the loop, so sections appended during the merge
                // are not matched against later incoming sections of the same name.
                foreach (XmlNode baseSectionNode in sectionListMain)
                {
                    //check if sections have equal names
                    if (newSectionNode.Attributes["name"].Value == baseSectionNode.Attributes["name"].Value)
                    {
                        sectionNodeFound = true;
                        foreach (XmlNode child in newSectionNode.ChildNodes)
                        {
                            //copy child nodes to the output.min all child nodes
                            XmlNode cloneNode = child.CloneNode(true);
                            cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                            baseSectionNode.AppendChild(cloneNode);
                        }
                        break;
                    }
                }

                // A section whose name is not in the base page is copied whole to the end of the
                // page.
                if (!sectionNodeFound)
                {
                    //Append the section node
                    XmlNode cloneNode = newSectionNode.CloneNode(true);
                    cloneNode = m_MergedDocument.ImportNode(cloneNode, true);
                    pageNodeMain.AppendChild(cloneNode);
                }
            }
        }

        #endregion
    }
}
