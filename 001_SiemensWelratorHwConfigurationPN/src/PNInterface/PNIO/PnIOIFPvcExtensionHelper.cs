/*
 * Applies a set of property view page extensions to an XML page description and to a property
 * container. ExtendXmlPages runs three steps for each extension in turn: append the extension's
 * sections to its page, replace sections, then prepend resource-location nodes into sections.
 * AddPropertyAdaptersForExtendedPage registers an extension's adapters into the container,
 * replacing entries with the same property name. ExtendClientCallbacks merges every extension's
 * callbacks into one dictionary. Page lookups use an XPath starting with //, so they match the
 * first Page with that name anywhere in the target's document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PvcHelpers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    internal class PnIOIFPvcExtensionHelper
    {
        /// <summary>
        /// The sequence is stored as given and enumerated again by each method, so a lazily
        /// evaluated sequence is re-evaluated on every call.
        /// </summary>
        private readonly IEnumerable<IPvcPageExtension> m_PvcPageExtensions;

        public void RemoveSectionOfPageFromXml(XmlNode targetNode, string pageName, string sectionName)
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }
            if (pageName == null)
            {
                throw new ArgumentNullException("pageName");
            }
            if (sectionName == null)
            {
                throw new ArgumentNullException("sectionName");
            }
            // Because of the leading //, the search covers the whole document the node belongs to,
            // not only the first child's subtree. The target node still needs a first child to
            // start from.
            XmlNode xmlNode = targetNode.FirstChild.SelectSingleNode("//Page[@name='" + pageName + "']");
            // Only direct child sections of the page are searched, so RemoveChild gets a child of
            // xmlNode.
            XmlNode xmlNode2 = xmlNode?.SelectSingleNode("Section[@name='" + sectionName + "']");
            // A missing page or section leaves the XML unchanged without any error.
            if (xmlNode2 != null)
            {
                xmlNode.RemoveChild(xmlNode2);
            }
        }

        public void ExtendClientCallbacks(IDictionary<string, object> callbacks)
        {
            if (callbacks == null)
            {
                throw new ArgumentNullException("callbacks");
            }
            // IDictionary.Add throws on a key that already exists, so a callback name used twice
            // across extensions, or already present in callbacks, stops the merge. Extensions with
            // null callbacks are skipped.
            foreach (IPvcPageExtension pvcPageExtension in m_PvcPageExtensions)
            {
                if (pvcPageExtension.ClientCallbacks != null)
                {
                    foreach (KeyValuePair<string, object> item in pvcPageExtension.ClientCallbacks)
                    {
                        callbacks.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Each key/value pair swaps the section named by the key for the section named by the
        /// value. XmlNode.ReplaceChild first removes the new child from its current place in the
        /// tree, so the replacement section is moved, not copied.
        /// </summary>
        private void ReplaceSections(XmlNode targetNode, IPvcPageExtension pageExtension)
        {
            if (pageExtension.XmlPageSectionReplacement != null)
            {
                XmlNode xmlNode = targetNode.FirstChild.SelectSingleNode("//Page[@name='" + pageExtension.PageName + "']");
                if (xmlNode != null)
                {
                    foreach (KeyValuePair<string, string> item in pageExtension.XmlPageSectionReplacement)
                    {
                        // This document-wide match is only a fallback. The loop below prefers a
                        // direct child of the page that carries that name.
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode("//Section[@name='" + item.Key + "']");
                        foreach (XmlNode item2 in xmlNode.ChildNodes)
                        {
                            // Attributes is null for non-element children such as comments, which
                            // are skipped here.
                            XmlAttribute xmlAttribute = item2.Attributes?["name"];
                            if (xmlAttribute != null && xmlAttribute.Value == item.Key)
                            {
                                xmlNode2 = item2;
                                break;
                            }
                        }
                        // The replacement is looked up document-wide, so it can be a section
                        // appended earlier by ExtendXmlPageWithSections. Example: a pair A to B
                        // turns the page's child A into B, and B leaves the place it had.
                        XmlNode xmlNode3 = xmlNode.SelectSingleNode("//Section[@name='" + item.Value + "']");
                        xmlNode.ReplaceChild(xmlNode3, xmlNode2);
                    }
                }
            }
        }

        /// <summary>
        /// Each value node is copied into the matching section as its first child. Example: a
        /// section with children X, Y becomes R, X, Y. An empty section simply receives R, because
        /// InsertBefore with a null reference node appends.
        /// </summary>
        private void AddResourceLocationToSections(XmlNode targetNode, IPvcPageExtension pageExtension)
        {
            if (pageExtension.ResourceLocationOfSections != null)
            {
                XmlNode xmlNode = targetNode.FirstChild.SelectSingleNode("//Page[@name='" + pageExtension.PageName + "']");
                if (xmlNode != null)
                {
                    foreach (KeyValuePair<string, XmlNode> item in pageExtension.ResourceLocationOfSections)
                    {
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode("//Section[@name='" + item.Key + "']");
                        foreach (XmlNode item2 in xmlNode.ChildNodes)
                        {
                            XmlAttribute xmlAttribute = item2.Attributes?["name"];
                            if (xmlAttribute != null && xmlAttribute.Value == item.Key)
                            {
                                xmlNode2 = item2;
                                break;
                            }
                        }
                        // ImportNode with deep copying is needed because the extension's node may
                        // belong to another XmlDocument, and inserting a foreign node would throw.
                        XmlNode newChild = targetNode.OwnerDocument.ImportNode(item.Value, deep: true);
                        xmlNode2.InsertBefore(newChild, xmlNode2.FirstChild);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the extension has no adapters. Otherwise it returns only the adapters
        /// that are PropertyAdapterBase instances, and only when the container is a
        /// ConfigPropertyContainer; with any other container the result is empty. Each registered
        /// adapter gets pvc as its owner, and a property name repeated within one extension makes
        /// Add throw.
        /// </summary>
        private IDictionary<string, PropertyAdapterBase> AddPropertyAdaptersOfPageExtension(IPvcPageExtension pageExtension, IConfigPropertyContainer propertyContainer, PropertyViewControllerBase pvc)
        {
            if (pageExtension.PropertyAdapters == null)
            {
                return null;
            }
            Dictionary<string, PropertyAdapterBase> dictionary = new Dictionary<string, PropertyAdapterBase>();
            foreach (IPropertyAdapter propertyAdapter2 in pageExtension.PropertyAdapters)
            {
                if (propertyAdapter2 is PropertyAdapterBase propertyAdapter)
                {
                    propertyAdapter.PropertyOwner = pvc;
                    if (propertyContainer is ConfigPropertyContainer configPropertyContainer)
                    {
                        AddOrReplacePropertyAdapter(propertyAdapter, configPropertyContainer);
                        dictionary.Add(propertyAdapter.PropertyName, propertyAdapter);
                    }
                }
            }
            return dictionary;
        }

        private static void AddOrReplacePropertyAdapter(IPropertyAdapter propertyAdapter, ConfigPropertyContainer configPropertyContainer)
        {
            // Adapters without a property name are not registered in the container.
            if (propertyAdapter.PropertyName != null)
            {
                if (configPropertyContainer.Properties == null || !configPropertyContainer.Properties.Contains(propertyAdapter.PropertyName))
                {
                    configPropertyContainer.Add(propertyAdapter);
                    return;
                }
                // An existing adapter of the same name is removed first, so the extension's
                // adapter always takes its place.
                configPropertyContainer.RemovePropertyAdapter(propertyAdapter.PropertyName);
                configPropertyContainer.Add(propertyAdapter);
            }
        }

        private void ExtendXmlPageWithSections(XmlNode targetNode, IPvcPageExtension pageExtension)
        {
            if (pageExtension.XmlPageExtension != null)
            {
                foreach (var item in pageExtension.XmlPageExtension)
                {
                    // The // path selects every Section in the item's document, at any depth, not
                    // only the sections under the item itself.
                    XmlNodeList sectionNodes = ((XmlNode)item).SelectNodes("//Section");
                    InsertSectionsToPage(targetNode, sectionNodes, pageExtension.PageName);
                }
            }
        }

        private void InsertSectionsToPage(XmlNode targetNode, XmlNodeList sectionNodes, string pageName)
        {
            foreach (XmlNode sectionNode in sectionNodes)
            {
                XmlNode newChild = targetNode.OwnerDocument.ImportNode(sectionNode, deep: true);
                // The page is looked up once per section. When it is missing, the imported section
                // is silently dropped. Sections are appended after the page's existing children in
                // document order.
                targetNode.FirstChild.SelectSingleNode("//Page[@name='" + pageName + "']")?.AppendChild(newChild);
            }
        }

        public PnIOIFPvcExtensionHelper(IEnumerable<IPvcPageExtension> pvcPageExtensions)
        {
            m_PvcPageExtensions = pvcPageExtensions ?? throw new ArgumentNullException("pvcPageExtensions");
        }

        /// <summary>
        /// Every extension whose page name matches registers its adapters, but only the last
        /// match's dictionary is returned. Example: if the last match has no adapters, its null
        /// result yields an empty dictionary, even though an earlier match already added entries to
        /// the container.
        /// </summary>
        public IDictionary<string, PropertyAdapterBase> AddPropertyAdaptersForExtendedPage(string pageId, IConfigPropertyContainer propertyContainer, string controlPrefix, PropertyViewControllerBase pvc)
        {
            IDictionary<string, PropertyAdapterBase> result = null;
            foreach (IPvcPageExtension pvcPageExtension in m_PvcPageExtensions)
            {
                if (pvcPageExtension?.PageName == pageId)
                {
                    // The control prefix is set before the adapters are created and registered.
                    pvcPageExtension.ControlPrefix = controlPrefix;
                    result = AddPropertyAdaptersOfPageExtension(pvcPageExtension, propertyContainer, pvc);
                }
            }
            return result ?? new Dictionary<string, PropertyAdapterBase>();
        }

        public void RemoveOrFillNodeInfo(bool fillNodeInfo, string nodeText, ICollection<XmlNode> childrenToRemove, XmlNode childNode)
        {
            if (childNode == null)
            {
                throw new ArgumentNullException("childNode");
            }
            if (fillNodeInfo)
            {
                // Filling overwrites the existing text attribute in place.
                childNode.Attributes["text"].Value = nodeText;
            }
            else
            {
                // A node is only queued for removal here, never removed. With a null collection,
                // nothing is queued.
                childrenToRemove?.Add(childNode);
            }
        }

        public bool IsPageExtended(string pageName)
        {
            // This returns false for an empty extension set.
            return m_PvcPageExtensions.Any((IPvcPageExtension x) => x.PageName == pageName);
        }

        public void ExtendXmlPages(XmlNode targetNode)
        {
            foreach (IPvcPageExtension pvcPageExtension in m_PvcPageExtensions)
            {
                // The order matters: appended sections must exist before ReplaceSections can move
                // them into place. Resource locations then land in the sections as they stand
                // after replacement.
                ExtendXmlPageWithSections(targetNode, pvcPageExtension);
                ReplaceSections(targetNode, pvcPageExtension);
                AddResourceLocationToSections(targetNode, pvcPageExtension);
            }
        }
    }
}
