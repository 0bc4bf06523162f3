/*
 * Merges one domain's template dialog into a subnet property dialog. CreateDomainNodes finds the
 * tree node for the domain kind and renames the template's main, participants and details tree
 * entries after the domain number. It appends a copy of them there, prefixes the control IDs in
 * the template, and then appends copies of the matching sections to the page. Subclasses supply
 * the domain name, the header section to look for, the section prefix, the template dialog and the
 * config object, while IsSyncMasterAvailable decides whether the details entry and section are
 * kept. All edits are made to the template in place before each copy is imported.
 */
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// Derived builders fill one of the protected ACF fields and m_DomainDialog. The base never
    /// reads these fields directly, only through the abstract properties that the derived classes
    /// build on them.
    /// </summary>
    internal abstract class DomainPvcXmlBuilder
    {
        protected AcfSyncDomain m_AcfSyncDomain;
        protected AcfMediaRedDomain m_AcfMrpDomain;
        protected AcfMediaRedInterconnectionDomain m_AcfMrpInterconnectionDomain;
        protected XmlNode m_DomainDialog;

        private const string s_AttributeControlId = "controlId";
        private const string s_AttributeLinkSection = "linkPage";
        private const string s_AttributeNodeID = "nodeID";
        private const string s_AttributeName = "name";
        private const string s_AttributeText = "text";
        private const string s_AttributeValue = "value";
        private const string s_AttributeTargetId = "targetID";

        private const string s_ElementProperties = "Properties";
        private const string s_ElementTag = "Tag";

        private const string s_SectionGeneralHeader = "sec_GeneralHeader";
        private const string s_SectionMainHeader = "sec_MainHeader";
        private const string s_SectionParticipantsHeader = "sec_ParticipantsHeader";
        private const string s_SectionDetailsHeader = "sec_DetailsHeader";

        private const string s_TreeHierarchy = "TreeHierarchy";

        /// <summary>
        /// This suffixes will be used in the NodeID and LinkSection values of the PVC
        /// Format2 is DomainNumber_Section
        /// </summary>
        private const string s_SuffixMainHeader = "_MainHeader";
        private const string s_SuffixParticipantsHeader = "_ParticipantsHeader";
        private const string s_SuffixDetailsHeader = "_DetailsHeader";


        protected abstract string DomainName { get; }
        protected abstract string DomainsHeaderSection { get; }
        protected abstract string SectionPrefix { get; }
        protected abstract XmlNode DomainDialog { get; }
        protected abstract IConfigBase Domain { get; }
        protected virtual bool IsSyncMasterAvailable => false;

        internal void CreateDomainNodes(XmlNode subnetPropertyDialog)
        {
            // The tree hierarchy must be the first child of the dialog's first child; with any
            // other layout the method returns without changing anything.
            if (subnetPropertyDialog == null) { return; }
            XmlNode treeNode = subnetPropertyDialog.FirstChild.FirstChild;
            if (treeNode == null || treeNode.Name != s_TreeHierarchy) { return; }
            // Get the child node for the syncdomain or mrpdomain section in the xml document
            XmlNode parentNode = GetChildTreeNodeOfDomainManagementNode(treeNode);
            if (parentNode == null) { return; }

            // Get the xml structure for the specific syncdomain/mrpdomain from the separtured xml
            // Change the details of the xml, e.g. change the name-letters of the Nodes to the domain-specific name
            XmlNode domainNode = DomainDialog.FirstChild.FirstChild;
            if (domainNode == null || domainNode.Attributes == null) { return; }

            // Example: an MRP domain numbered 2 gives nodePrefix secMrp_2, so the main entry gets
            // nodeID and linkPage secMrp_2_MainHeader, and the control prefix later becomes
            // secMrp_2 followed by a dot.
            int domainNumber = DomainManagementUtility.GetNumberOfDomain(Domain, DomainName);
            string nodePrefix = SectionPrefix + domainNumber;
            // The linkPage values must equal the section names set in AppendDomainsToDialogXml
            // (prefix, number and suffix), which is what ties each tree entry to its section.
            domainNode.Attributes.GetNamedItem(s_AttributeText).Value = DomainName;
            domainNode.Attributes.GetNamedItem(s_AttributeNodeID).Value = nodePrefix + s_SuffixMainHeader;
            domainNode.Attributes.GetNamedItem(s_AttributeLinkSection).Value = nodePrefix + s_SuffixMainHeader;

            // The participants and details entries are taken by position as the second and third
            // children. The XmlNodeList indexer yields null for a missing position, so a shorter
            // template just skips that entry.
            XmlNode participantsNode = domainNode.ChildNodes[1];
            if (participantsNode != null && participantsNode.Attributes != null)
            {
                participantsNode.Attributes.GetNamedItem(s_AttributeNodeID).Value = nodePrefix + s_SuffixParticipantsHeader;
                participantsNode.Attributes.GetNamedItem(s_AttributeLinkSection).Value = nodePrefix + s_SuffixParticipantsHeader;
            }

            XmlNode detailsNode = domainNode.ChildNodes[2];
            if (detailsNode != null && detailsNode.Attributes != null)
            {
                // The base returns false and neither MRP builder overrides it, so for them the
                // details entry is dropped. The same flag also drops the details section later.
                if (IsSyncMasterAvailable)
                {
                    detailsNode.Attributes.GetNamedItem(s_AttributeNodeID).Value = nodePrefix + s_SuffixDetailsHeader;
                    detailsNode.Attributes.GetNamedItem(s_AttributeLinkSection).Value = nodePrefix + s_SuffixDetailsHeader;
                }
                else
                {
                    // This removes the node from the template itself, before the import below, so
                    // the copy lacks it and the cached template keeps the removal.
                    domainNode.RemoveChild(detailsNode);
                }
            }

            // Append the modified xml structure to the PVC
            if (parentNode.OwnerDocument != null)
            {
                // ImportNode makes a deep copy owned by the target document, which AppendChild
                // needs for a node from another document. Without an owner document nothing is
                // appended here, but the sections are still added.
                parentNode.AppendChild(parentNode.OwnerDocument.ImportNode(domainNode, true));
            }

            // Add prefix to controlIDs. Contol IDs for Dialogs sections must be uniqe in document order
            string controlPrefix = nodePrefix + ".";
            // This runs before the sections are imported, so their copies carry the prefixed IDs;
            // moving it after AppendDomainsToDialogXml would put unprefixed IDs on the page.
            AddPrefixToControlIDs(controlPrefix);

            // Add the main header, participants and details section to the xml document
            AppendDomainsToDialogXml(subnetPropertyDialog, controlPrefix, domainNumber, SectionPrefix);
        }

        /// <summary>
        /// Removes the first direct child of the tree hierarchy whose nodeID is sec_GeneralHeader,
        /// and leaves deeper matches and later duplicates in place. It uses the same layout check
        /// as CreateDomainNodes.
        /// </summary>
        internal void RemoveNodeGeneral(XmlNode subnetPropertyDialog)
        {
            if (subnetPropertyDialog == null) { return; }
            XmlNode treeNode = subnetPropertyDialog.FirstChild.FirstChild;
            if (treeNode == null || treeNode.Name != s_TreeHierarchy) { return; }
            XmlNode oldNode = null;

            foreach (XmlNode child in treeNode.ChildNodes)
            {
                if (child.Attributes != null &&
                    child.Attributes[s_AttributeNodeID] != null &&
                    child.Attributes[s_AttributeNodeID].Value == s_SectionGeneralHeader)
                {
                    oldNode = child;
                    break;
                }
            }

            // The removal waits until after the loop because changing the child list while
            // enumerating it would break the foreach.
            if (oldNode != null)
            {
                treeNode.RemoveChild(oldNode);
            }
        }

        /// <summary>
        /// Walks the template's top-level children and skips the first. Each section is chosen by
        /// its name attribute, renamed to prefix, counter and suffix, and appended as a deep copy
        /// to the page's first child, beside the tree hierarchy. Sections with any other name are
        /// ignored.
        /// </summary>
        private void AppendDomainsToDialogXml(XmlNode subnetPropertyDialog, string controlPrefix, int counter, string sectionPrefix)
        {
            foreach (XmlNode childNodes in DomainDialog.ChildNodes)
            {
                if (childNodes != DomainDialog.FirstChild) // System.Xml.XmlDeclaration is not needed
                {
                    if(childNodes.Attributes != null)
                    {
                        // A page dialog without an owner document gets no sections.
                        XmlDocument pageDocument = subnetPropertyDialog.OwnerDocument;
                        if (pageDocument == null) { continue; }

                        switch (childNodes.Attributes.GetNamedItem(s_AttributeName).Value)
                        {
                            case s_SectionMainHeader:
                                // The main section is renamed before ModifyMainSection runs,
                                // whereas the details section is modified before it is renamed;
                                // overrides of the hooks see the names in that state.
                                childNodes.Attributes.GetNamedItem(s_AttributeName).Value = sectionPrefix + counter + s_SuffixMainHeader;
                                childNodes.Attributes.GetNamedItem(s_AttributeText).Value = DomainName;
                                ModifyMainSection(childNodes, controlPrefix);
                                subnetPropertyDialog.FirstChild.AppendChild(pageDocument.ImportNode(childNodes, true));
                                break;
                            case s_SectionParticipantsHeader:
                                childNodes.Attributes.GetNamedItem(s_AttributeName).Value = sectionPrefix + counter + s_SuffixParticipantsHeader;
                                subnetPropertyDialog.FirstChild.AppendChild(pageDocument.ImportNode(childNodes, true));
                                break;
                            case s_SectionDetailsHeader:
                                // Without a sync master the details section is not appended, which
                                // matches the details tree entry removed in CreateDomainNodes.
                                if(IsSyncMasterAvailable)
                                {
                                    ModifyDetailsSection(childNodes, controlPrefix);
                                    childNodes.Attributes.GetNamedItem(s_AttributeName).Value = sectionPrefix + counter + s_SuffixDetailsHeader;
                                    subnetPropertyDialog.FirstChild.AppendChild(pageDocument.ImportNode(childNodes, true));
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for derived builders to adjust a section before it is copied. controlPrefix is the
        /// same prefix already applied to the control IDs, and the base does nothing.
        /// </summary>
        protected virtual void ModifyDetailsSection(XmlNode pageElement, string controlPrefix)
        {
        }

        protected virtual void ModifyMainSection(XmlNode pageElement, string controlPrefix)
        {
        }
        
        private XmlNode GetChildTreeNodeOfDomainManagementNode(XmlNode treeHierarchyNode)
        {
            // The leading double slash searches the whole owner document, not just below the tree
            // hierarchy. The first TreeNode whose nodeID equals DomainsHeaderSection wins, and the
            // result is null when none matches.
            return treeHierarchyNode.SelectSingleNode($"//TreeNode[@nodeID='{DomainsHeaderSection}']");
        }

        // Add a prefix to prevent controlID duplicates in the xml document of the subnetdialog.
        // Use the number of the domain for this
        private void AddPrefixToControlIDs(string controlPrefix)
        {
            if (DomainDialog == null) { return; }
            // Selects every Control element at any depth of the template, including those in
            // sections that are not copied later. It prefixes controlId, targetID and the value of
            // a Properties child whose name is Tag; for example, controlId abc becomes
            // secMrp_2.abc.
            using (XmlNodeList nodeList = DomainDialog.SelectNodes(".//Control"))
            {
                if (nodeList == null) { return; }
                foreach (XmlNode xmlNode in nodeList)
                {
                    if (xmlNode.Attributes != null)
                    {
                        XmlAttribute attributeControlID = xmlNode.Attributes[s_AttributeControlId];

                        if (attributeControlID != null)
                        {
                            attributeControlID.InnerText = controlPrefix + attributeControlID.InnerText;
                        }

                        XmlAttribute attributeTargetID = xmlNode.Attributes[s_AttributeTargetId];

                        if (attributeTargetID != null)
                        {
                            attributeTargetID.InnerText = controlPrefix + attributeTargetID.InnerText;
                        }
                    }

                    using (XmlNodeList childNodes = xmlNode.ChildNodes)
                    {
                        foreach (XmlNode child in childNodes)
                        {
                            // Only Properties children named Tag are changed; other property
                            // entries keep their values.
                            if (child.Name != s_ElementProperties) { continue; }
                            if (child.Attributes == null) { continue; }
                            XmlAttribute attributeName = child.Attributes[s_AttributeName];

                            if (attributeName == null || attributeName.InnerText != s_ElementTag)
                            {
                                continue;
                            }

                            XmlAttribute attributeValue = child.Attributes[s_AttributeValue];

                            if (attributeValue != null)
                            {
                                attributeValue.InnerText = controlPrefix + attributeValue.InnerText;
                            }

                        }
                    }
                }
            }
        }
    }
}
