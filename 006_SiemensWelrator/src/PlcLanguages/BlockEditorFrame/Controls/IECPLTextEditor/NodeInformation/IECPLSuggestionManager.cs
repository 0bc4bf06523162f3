/*
 * Stores the editor's suggestion list as XML text in a compile unit data bag attribute and loads
 * it back. SetSuggestionExpando serializes via WriteXml and writes the text unless checkEquality
 * finds it already stored; ReadSuggestionExpando passes the stored text to ReadXml, which rebuilds
 * the list from Suggestion elements. CreateSuggestion supplies IECPLSuggestion instances, whose
 * own element reading and writing ReadXml and WriteXml call. PLLogic must be an IECPLLogic, since
 * both data bag methods cast to it.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation
{
    public class IECPLSuggestionManager : PLLSuggestionsManager
    {
        public IECPLSuggestionManager(IPLLogic plLogic)
            : base(plLogic)
        {
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        internal string EmptyXml()
        {
            // Equals WriteXml's output for an empty list, because the writer emits a childless
            // root as a self-closing tag.
            return "<Suggestions />";
        }

        public void SetSuggestionExpando(ICompileUnit compileUnit, bool checkEquality)
        {
            // Nothing is read or written for a null compile unit.
            if (compileUnit == null)
            {
                return;
            }
            
                string actualXMLString = WriteXml();
                bool isEqual = false;

                if (checkEquality)
                {
                    string oldXMLString = ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.GetAttributeFromDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.BookmarksExpando");
                    // Case is ignored. Example: an empty list yields "<Suggestions />"; against a
                    // null stored value it still counts as equal, so no attribute is written just
                    // to hold an empty list.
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

        public void ReadSuggestionExpando(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                return;
            }

            // The stored text fully replaces the current suggestions, since ReadXml clears them
            // before parsing.
            string actualXMLString = ((IECPLLogic)this.PLLogic).IECPLCompileUnitDataBagManager.GetAttributeFromDataBag("Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.BookmarksExpando");
            this.ReadXml(actualXMLString);
        }

        /// <summary>
        /// Creates a <see cref="PLLBookmark"/> object with the given parameters.
        /// </summary>
        /// <param name="uId">The UId of the node.</param>
        /// <param name="uIdOfLine">The UId of line.</param>
        /// <returns>The created Suggestion object.</returns>
        protected override PLLBookmark CreateSuggestion(int uId, int uIdOfLine)
        {
            // WriteXml casts every list entry to IECPLSuggestion, so suggestions made here must be
            // of that type.
            PLLBookmark Suggestion = new IECPLSuggestion(uId, uIdOfLine);
            return Suggestion;
        }

        /// <summary>
        /// Read the given Suggestions XML list.
        /// </summary>
        /// <param name="xml">The XML of Suggestions.</param>
        public override void ReadXml(string xml)
        {
            // Clearing first means null, empty or wrongly rooted XML, as well as a LoadXml
            // exception, all end with no suggestions.
            ClearSuggestions();

            if (string.IsNullOrEmpty(xml))
            {
                return;
            }

            XmlDocument doc = new SecureXmlDocument();
            doc.LoadXml(xml);

            XmlElement element = doc.DocumentElement;

            if (element != null && element.Name.Equals(IecplSuggestionsStrings.SXmlNodeSuggestions))
            {
                // Suggestion elements at any depth under the root are read; each OuterXml is
                // re-parsed, and missing or non-numeric UId and UIdOfLine attributes become 0.
                XmlNodeList nodeList = element.SelectNodes("descendant::Suggestion");

                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList)
                    {
                        IECPLSuggestion newSuggestion = new IECPLSuggestion();
                        newSuggestion.ReadElement(node.OuterXml, IecplSuggestionsStrings.SXmlNodeSuggestion);
                        this.SuggestionList.Add(newSuggestion);
                    }
                }
            }
        }

        /// <summary>
        /// Write all current suggestions in the model to an Xml string.
        /// </summary>
        /// <returns>The Xml string.</returns>
        public override string WriteXml()
        {
            StringWriter stringWriter = new StringWriter();

            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 2;

            xmlWriter.WriteStartElement(IecplSuggestionsStrings.SXmlNodeSuggestions);

            foreach (IECPLSuggestion Suggestion in this.SuggestionList)
            {
                // Negative UId or UIdOfLine values are omitted from the written element, so they
                // come back as 0 on the next ReadXml.
                Suggestion.WriteElement(xmlWriter, IecplSuggestionsStrings.SXmlNodeSuggestion);
            }

            xmlWriter.WriteEndElement();
            xmlWriter.Flush();

            return stringWriter.ToString();
        }
    }
}
