/*
 * Collects a block comment per culture and per-member interface comments keyed by path, then
 * serializes each set into its own CoreXmlBlob. A block comment becomes a Comment element with one
 * MultiLanguageText child per culture, and the culture name goes in its Lang attribute. Interface
 * comments wrap one such Comment in each Member element, whose Path attribute is the key. Each
 * getter returns null when nothing was collected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IPI.File {
    internal sealed class IpiComments {
        internal IpiComments() {
            m_BlockComment = new PEDictionary<CultureInfo, string>();
            m_BlockInterfaceComments = new PEDictionary<string, IDictionary<CultureInfo, string>>();
        }

        public void SetBlockComment(IDictionary<CultureInfo, string> comment) {
            if (comment == null) {
                return;
            }

            foreach (var entry in comment) {
                // Null or empty texts are dropped, so a dictionary holding only empty texts leaves
                // the block comment empty and GetBlockComment then returns null.
                if (string.IsNullOrEmpty(entry.Value)) {
                    continue;
                }

                m_BlockComment.Add(entry.Key, entry.Value);
            }
        }

        public CoreXmlBlob GetBlockComment() {
            if (m_BlockComment.Count == 0) {
                return null;
            }

            var result = new CoreXmlBlob();
            using (var writer = result.GetXmlWriter()) {
                WriteComment(writer, m_BlockComment);
                writer.Flush();
            }

            return result;
        }

        public void SetBlockInterfaceComments(IDictionary<string, IDictionary<CultureInfo, string>> comments) {
            if (comments == null) {
                return;
            }

            foreach (var entry in comments) {
                // Only members with no entries at all are dropped. A member whose texts are empty
                // strings is still kept and written.
                if (entry.Value.Values.Count <= 0) {
                    continue;
                }

                m_BlockInterfaceComments.Add(entry.Key, entry.Value);
            }
        }

        public CoreXmlBlob GetBlockInterfaceComments() {
            if (m_BlockInterfaceComments.Count == 0) {
                return null;
            }

            CoreXmlBlob result = new CoreXmlBlob();
            using (XmlTextWriter writer = result.GetXmlWriter()) {
                writer.WriteStartElement("BlockInterfaceComments");

                foreach (var entry in m_BlockInterfaceComments) {
                    writer.WriteStartElement("Member");
                    // The path is written exactly as the dictionary key holds it.
                    writer.WriteAttributeString("Path", entry.Key);

                    WriteComment(writer, entry.Value);

                    writer.WriteEndElement(); // "Member"
                }

                writer.WriteEndElement(); // "BlockInterfaceComments"
                writer.Flush();
            }

            return result;
        }

        private static void WriteComment(XmlTextWriter xmlWriter, IDictionary<CultureInfo, string> comment) {
            xmlWriter.WriteStartElement("Comment");
            foreach (var entry in comment) {
                xmlWriter.WriteStartElement("MultiLanguageText");
                // The culture's Name is written, for example "de-DE". WriteString escapes the
                // text, and entries follow the dictionary's enumeration order.
                xmlWriter.WriteAttributeString("Lang", entry.Key.Name);
                xmlWriter.WriteString(entry.Value);

                xmlWriter.WriteEndElement(); // "MultiLanguageText"
            }

            xmlWriter.WriteEndElement(); // "Comment"
        }

        private readonly PEDictionary<CultureInfo, string> m_BlockComment;
        private readonly PEDictionary<string, IDictionary<CultureInfo, string>> m_BlockInterfaceComments;
    }
}
