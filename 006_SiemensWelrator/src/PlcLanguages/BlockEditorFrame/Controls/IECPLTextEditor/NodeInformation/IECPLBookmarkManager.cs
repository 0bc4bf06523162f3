/*
 * Keeps the editor's bookmark list as XML text in an attribute of the compile unit's data bag.
 * SetBookmarkExpando serializes the list with WriteXml and stores it, optionally skipping the
 * write when the stored text already matches; ReadBookmarksExpando hands the stored text to
 * ReadXml, which rebuilds the list. CreateBookmark supplies IECPLBookmark objects, whose own
 * element reading and writing both XML methods use. Both data bag methods cast PLLogic to
 * IECPLLogic, so the constructor needs a logic of that type.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation
{
    public class IECPLBookmarkManager : PLLBookmarkManager, IIECPLBookmarkManager
    {
        #region Methods
        
        public IECPLBookmarkManager(IPLLogic plLogic)
           : base(plLogic)
        {
        }

        internal string EmptyXml()
        {
            // Same text WriteXml yields for an empty list, as the writer closes a childless root
            // with a self-closing tag; SetBookmarkExpando relies on this match.
            return "<Bookmarks />";
        }

        public void SetBookmarkExpando(ICompileUnit compileUnit, bool checkEquality)
        {
            if (compileUnit == null)
            {
                return;
            }
            
                string actualXMLString = WriteXml();
                bool isEqual = false;

                if (checkEquality)
                {
                    string oldXMLString = ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.GetAttributeFromDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.BookmarksExpando");
                    // Case is ignored. Example: with no bookmarks the actual text is "<Bookmarks
                    // />"; if the data bag holds null, this still counts as equal, so no attribute
                    // is written just for an empty list.
                    if (String.Compare(actualXMLString, oldXMLString, true, CultureInfo.InvariantCulture) == 0 || (actualXMLString == EmptyXml() && oldXMLString == null))
                    {
                        isEqual = true;
                    }
                }

                if (!checkEquality || !isEqual)
                {
                    ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.SetAttributeToDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.BookmarksExpando", actualXMLString);
                }
        }

        public void ReadBookmarksExpando(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                return;
            }

            // The stored text replaces the current list, because ReadXml clears it first; null or
            // empty text leaves the list empty.
            string actualXMLString = ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.GetAttributeFromDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.BookmarksExpando");
            this.ReadXml(actualXMLString);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the PLLBookmarkManager and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>True</c> if managed and unmanaged resources will be disposed, otherwise only unmanaged resources will be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a <see cref="PLLBookmark"/> object with the given parameters.
        /// </summary>
        /// <param name="uId">The UId of the node.</param>
        /// <param name="uIdOfLine">The UId of line.</param>
        /// <returns>The created Bookmark object.</returns>
        protected override PLLBookmark CreateBookmark(int uId, int uIdOfLine)
        {
            // Returning the IECPL subtype matters because WriteXml casts every list entry to
            // IECPLBookmark.
            PLLBookmark bookmark = new IECPLBookmark(uId, uIdOfLine);
            return bookmark;
        }

        /// <summary>
        /// Read the given bookmarks XML list.
        /// </summary>
        /// <param name="xml">The XML of Bookmarks.</param>
        public override void ReadXml(string xml)
        {
            // Clearing comes first, so null, empty or wrongly rooted XML ends with an empty list,
            // and a failing LoadXml leaves it empty too.
            ClearBookmarks();

            if (string.IsNullOrEmpty(xml))
            {
                return;
            }

            XmlDocument doc = new SecureXmlDocument();
            doc.LoadXml(xml);

            XmlElement element = doc.DocumentElement;

            if (element != null && element.Name.Equals(IECPLBookmarksStrings.s_XMLNodeBookmarks))
            {
                // Bookmark elements at any depth below the root are read; each OuterXml is
                // re-parsed, and a missing or non-numeric UId or UIdOfLine becomes 0.
                XmlNodeList nodeList = element.SelectNodes("descendant::Bookmark");

                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        IECPLBookmark newBookmark = new IECPLBookmark();
                        newBookmark.ReadElement(node.OuterXml, "Bookmark");
                        this.BookmarkList.Add(newBookmark);
                    }
                }
            }
        }

        /// <summary>
        /// Write all current bookmarks in the model to an Xml string.
        /// </summary>
        /// <returns>The Xml string.</returns>
        public override string WriteXml()
        {
            StringWriter stringWriter = new StringWriter();

            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 2;

            xmlWriter.WriteStartElement(IECPLBookmarksStrings.s_XMLNodeBookmarks);

            // Each bookmark becomes one Bookmark element; a negative UId or UIdOfLine is left out
            // of the element and would read back as 0.
            foreach (IECPLBookmark bookmark in this.BookmarkList)
            {
                bookmark.WriteElement(xmlWriter, IECPLBookmarksStrings.s_XMLNodeBookmark);
            }

            xmlWriter.WriteEndElement();
            xmlWriter.Flush();

            return stringWriter.ToString();
        }

        #endregion // Methods
    }
}
