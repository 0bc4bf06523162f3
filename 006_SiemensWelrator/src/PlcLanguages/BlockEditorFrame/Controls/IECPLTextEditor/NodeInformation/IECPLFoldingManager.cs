using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation
{
    /// <summary>
    /// Saves the uIds of the collapsed folds to the block's data bag and restores them from there.
    /// </summary>
    public class IECPLFoldingManager : PLLFoldingManager, IIECPLFoldingManager
    {
        #region Methods

        public IECPLFoldingManager(IPLLogic plLogic)
           : base(plLogic)
        {
        }

        internal string EmptyXml()
        {
            // This string is what the method returns; it is not used by the methods shown here.
            return "<CollapsedFold />";
        }

        public void SetFoldingExpando(ICompileUnit compileUnit, bool checkEquality)
        {
            // In compare mode nothing is written, so the stored folding state stays as it is.
            if (this.PLLogic.CompareMode || compileUnit == null)
            {
                return;
            }

            // The current collapsed folds are serialized first so that they can be compared with
            // the stored string.
            string actualXMLString = WriteXml();
            bool isEqual = false;

            if (checkEquality)
            {
                string oldXMLString = ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.GetAttributeFromDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.FoldingExpando");
                // WriteXml always returns a root element, so the null-and-null branch only applies
                // if that changes. The comparison ignores case.
                if ((actualXMLString == null && oldXMLString == null) || String.Compare(actualXMLString, oldXMLString, true, CultureInfo.InvariantCulture) == 0)
                {
                    isEqual = true;
                }
            }

            // With checkEquality false, the data bag entry is always written.
            if (!checkEquality || !isEqual)
            {
                ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.SetAttributeToDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.FoldingExpando", actualXMLString);
            }
        }

        public void ReadFoldingExpando(ICompileUnit compileUnit, bool isCompareNeeded)
        {
            // In compare mode the stored folding state is not applied.
            if (this.PLLogic.CompareMode || compileUnit == null)
            {
                return;
            }

            string actualXMLString = ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.GetAttributeFromDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.FoldingExpando");
            // A missing entry gives a null string, and ReadXml then recreates the folds from an
            // empty list.
            this.ReadXml(actualXMLString, isCompareNeeded);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the PLLFoldingManager and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>True</c> if managed and unmanaged resources will be disposed, otherwise only unmanaged resources will be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Read the given folding XML string.
        /// </summary>
        /// <param name="foldingXml">The XML string.</param>
        /// <param name="isCompareNeeded">True, if the ExpandoCheck is needed.</param>
        /// <remarks>Just available in IEC.</remarks>
        public override void ReadXml(string foldingXml, bool isCompareNeeded)
        {
            // The list starts empty, so null, empty or unexpected XML still reaches
            // RecreateCollapsedListAndFoldNodes and collapses nothing.
            List<int> collapsedList = new List<int>();

            if (!string.IsNullOrEmpty(foldingXml))
            {
                XmlDocument doc = new SecureXmlDocument();
                doc.LoadXml(foldingXml);

                XmlElement element = doc.DocumentElement;

                // Only a CollapsedFolds root is read; any other root gives an empty list.
                if (element != null && element.Name.Equals(FoldingStrings.s_XMLNodeCollapsedFolds))
                {
                    // The descendant axis also finds CollapsedFold elements nested deeper than
                    // directly under the root.
                    XmlNodeList nodeList = element.SelectNodes("descendant::" + FoldingStrings.s_XMLNodeCollapsedFold);

                    if (nodeList != null)
                    {
                        foreach (XmlNode node in nodeList)
                        {
                            // A fold without a readable UId attribute is added as 0; every node
                            // adds one entry, duplicates included.
                            int uId = ReadElement(node.OuterXml, FoldingStrings.s_XMLNodeCollapsedFold);
                            collapsedList.Add(uId);
                        }
                    }
                }
            }
            // This runs on every path, so the collapsed state is always rebuilt from the read
            // list.
            RecreateCollapsedListAndFoldNodes(collapsedList, isCompareNeeded);
        }

        /// <summary>
        /// Write all current Folding markers in the model to an Xml string.
        /// </summary>
        /// <returns>The Xml string.</returns>
        public override string WriteXml()
        {
            StringWriter stringWriter = new StringWriter();

            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            // Indented output means that differences in whitespace make the stored string differ
            // from the current one during the equality check.
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 2;

            xmlWriter.WriteStartElement(FoldingStrings.s_XMLNodeCollapsedFolds);

            // Folds are written in CollapsedList order, and that order is what the equality check
            // compares.
            foreach (int collapsed in CollapsedList)
            {
                WriteElement(xmlWriter, FoldingStrings.s_XMLNodeCollapsedFold, collapsed);
            }

            xmlWriter.WriteEndElement();
            xmlWriter.Flush();

            return stringWriter.ToString();
        }

        /// <summary>
        /// Reads the standard values from a XmlStringElement to read the saved uIds.
        /// </summary>
        /// <param name="foldingXml">The Xml string element.</param>
        /// <param name="elementName">The name from the element.</param>
        /// <returns>The read uId.</returns>
        private int ReadElement(string foldingXml, string elementName)
        {
            // -1 is returned for empty XML or an element with a different name.
            int uId = -1;

            if (string.IsNullOrEmpty(foldingXml))
            {
                return uId;
            }

            XmlDocument doc = new SecureXmlDocument();
            doc.LoadXml(foldingXml);

            XmlElement element = doc.DocumentElement;
            if (element != null && element.Name.Equals(elementName))
            {
                // Once the element name matches, the result is never -1, because a missing or
                // unreadable UId gives 0.
                uId = ReadAttributes(element);
            }

            return uId;
        }

        /// <summary>
        /// Writes the content of the Folding instance as xml element with the specified name in the attribute <paramref name="elementName"></paramref> to the 
        /// defined XmlWriter.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to which the data is written.</param>
        /// <param name="elementName">The name of the written xml element.</param>
        /// <param name="uId">The uId of the folding start which is required for the distinct identification of element.</param>
        private void WriteElement(XmlWriter xmlWriter, string elementName, int uId)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            xmlWriter.WriteStartElement(elementName);
            WriteAttributes(xmlWriter, uId);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Read and set the attributes of the XmlElement.
        /// </summary>
        /// <param name="xmlElement">The XmlElement to read the attributes from.</param>
        /// <returns>The read uId.</returns>
        private int ReadAttributes(XmlElement xmlElement)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException(nameof(xmlElement));
            }

            // This initial value is always overwritten by ReadAttribute.
            int uId = -1;

            // Attribute - UId.
            this.ReadAttribute(xmlElement, "UId", out uId);

            return uId;
        }

        /// <summary>
        /// Writes the given folding uId to xml.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to which the data is written.</param>
        /// <param name="uId">The uId of the folding start which is required for the distinct identification of element.</param>
        private void WriteAttributes(XmlWriter xmlWriter, int uId)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // Attribute - UId.
            WriteAttribute(xmlWriter, "UId", uId);
        }

        /// <summary>
        /// Reads the attribute from the XmlElement.
        /// </summary>
        /// <param name="xmlElement">The associated XmlElement.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void ReadAttribute(XmlElement xmlElement, string attributeName, out int attributeValue)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException(nameof(xmlElement));
            }

            // Read the string value.
            this.ReadAttribute(xmlElement, attributeName, out string attributeValueString);

            // Convert to integer value.
            if (string.IsNullOrEmpty(attributeValueString) ||
                !int.TryParse(attributeValueString, out attributeValue))
            {
                // A missing, empty or unparsable attribute reads as 0. For example, UId="x" gives
                // 0.
                attributeValue = 0;
            }
        }

        /// <summary>
        /// Reads the attribute from the XmlElement.
        /// </summary>
        /// <param name="xmlElement">The associated XmlElement.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void ReadAttribute(XmlElement xmlElement, string attributeName, out string attributeValue)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException(nameof(xmlElement));
            }

            // A missing attribute gives null, which the int overload turns into 0.
            if (xmlElement.HasAttributes && xmlElement.HasAttribute(attributeName))
            {
                attributeValue = xmlElement.Attributes[attributeName].Value;
            }
            else
            {
                attributeValue = null;
            }
        }

        /// <summary>
        /// Writes the attribute.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void WriteAttribute(XmlWriter xmlWriter, string attributeName, int attributeValue)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // A negative uId is written as a CollapsedFold element without a UId attribute, which
            // reads back as 0.
            if (attributeValue >= 0)
            {
                // The invariant culture keeps the digits free of culture-specific formatting, so
                // int.TryParse can read them back.
                WriteAttribute(xmlWriter, attributeName, attributeValue.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes the attribute.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void WriteAttribute(XmlWriter xmlWriter, string attributeName, string attributeValue)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // An empty value writes no attribute.
            if (!string.IsNullOrEmpty(attributeValue))
            {
                xmlWriter.WriteAttributeString(attributeName, attributeValue);
            }
        }


        #endregion // Methods

        #region class FoldingStrings
        /// <summary>
        /// Holds the element and attribute names used in the folding XML.
        /// </summary>
        internal class FoldingStrings
        {
            #region XML entries to persist the folding

            /// <summary>
            /// The XML node CollapsedFolds
            /// </summary>
            public const string s_XMLNodeCollapsedFolds = "CollapsedFolds";

            /// <summary>
            /// The XML node CollapsedFold
            /// </summary>
            public const string s_XMLNodeCollapsedFold = "CollapsedFold";

            /// <summary>
            /// Corresponding XML attribute names
            /// </summary>
            public const string s_XMLAttributeUId = "UId";

            #endregion // XML entries to persist the folding
        }
        #endregion // class FoldingStrings

    }
}
