/*
 * Writes the interface line comments held by a CommentPartManager into an InterfaceLineComments /
 * Part / Comment / DictEntry XML structure, and reads that structure back into the manager.
 * Writing is a single static pass: one Comment element per path and one DictEntry per requested
 * culture. Reading starts at the public static entry point, which builds a private instance
 * holding the manager. That instance walks the Part elements, and each Comment element sets its
 * text on the manager once per DictEntry. In textual view, every text is also copied to the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Comments;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.ResourceManager;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal sealed class CommentsIFR
    {
        private readonly CommentPartManager m_CommentPartManager;                

        /// <summary>
        /// When the manager has no data, nothing is written at all, so on reading a missing
        /// InterfaceLineComments element simply means there are no comments.
        /// </summary>
        public static void WriteCommentPartToIFR(
            CommentPartManager commentPartManager,
            XmlWriter xw,
            IEnumerable<CultureInfo> downloadCultures)
        {
            if (!commentPartManager.HasData)
            {
                return;
            }

            xw.WriteStartElement("InterfaceLineComments");

            xw.WriteStartElement("Part");
            xw.WriteAttributeString("Kind", InterfacePartKind.Comments.ToString());

            // Paths whose text attribute is null are skipped. A path whose texts are empty in
            // every culture still gets an empty Comment element.
            foreach (var kvp in commentPartManager.GetComments())
            {
                string commentPath = kvp.Key;
                CoreTextAttribute coreTextAttribute = kvp.Value;
                if (coreTextAttribute == null)
                {
                    continue;
                }

                xw.WriteStartElement("Comment");
                xw.WriteAttributeString("Path", commentPath);

                // Only the cultures passed in are written, so texts held in any other culture do
                // not appear in the output.
                foreach (var downloadCulture in downloadCultures)
                {
                    var commentText = coreTextAttribute[downloadCulture];
                    if (commentText.IsNullOrEmpty())
                    {
                        continue;
                    }

                    xw.WriteStartElement("DictEntry");
                    // CultureInfo.ToString gives the culture name, for example "de-DE", which new
                    // CultureInfo accepts again when reading.
                    xw.WriteAttributeString("Language", downloadCulture.ToString());
                    xw.WriteValue(commentText);
                    xw.WriteEndElement();
                }

                xw.WriteEndElement();
            }

            xw.WriteEndElement(); // Part

            xw.WriteEndElement(); // InterfaceLineComments
        }

        /// <summary>
        /// A null or empty string returns at once and leaves the manager unchanged.
        /// </summary>
        public static void ReadCommentsFromIFR(
            CommentPartManager commentPartManager,
            string xmlComments)
        {
            if (xmlComments.IsNullOrEmpty())
            {
                return;
            }
            var reader = new CommentsIFR(commentPartManager);
            reader.ReadCommentsFromIFR(xmlComments);
        }

        private CommentsIFR(CommentPartManager commentPartManager)
        {
            m_CommentPartManager = commentPartManager;
        }

        private void ReadCommentsFromIFR(string xmlComments)
        {
            // If no InterfaceLineComments element exists anywhere in the string, ReadToDescendant
            // returns false and the method ends without reading.
            var xrs = XmlReader.Create(new StringReader(xmlComments));

            if (!xrs.ReadToDescendant("InterfaceLineComments"))
            {
                // No comments stored in IFR'
                return;
            }

            // Only Part elements with a non-empty Kind are handled. Any other child triggers the
            // assertion in debug builds and is then skipped, so reading carries on with the next
            // sibling.
            foreach (var nodeName in xrs.EnumerateSubElements())
            {
                switch (nodeName)
                {
                    case "Part" when xrs["Kind"].IsNotEmpty():
                        RegenerateCommentsExtensionPartsFromIFR(xrs);
                        break;
                    default:
                        System.Diagnostics.Debug.Assert(false,
                            "CommentPartManager.ReadCommentsFromIFR: invalid node name=" + nodeName +
                            "in" + xrs.Value);
                        xrs.Skip();
                        break;
                }
            }
        }

        private void RegenerateCommentsExtensionPartsFromIFR(XmlReader reader)
        {
            // Undefined is passed as the default. Parts whose Kind is not Comments are ignored
            // without reading their children.
            InterfacePartKind partKind = reader.ParseEnum("Kind", InterfacePartKind.Undefined);
            if (partKind != InterfacePartKind.Comments)
            {
                return;
            }

            var blockLogicObject = m_CommentPartManager.Declaration.BlockLogicObject;
            // The textual-view check is done once per part and passed to every comment inside it.
            var textualEditorEnabled = Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView(blockLogicObject);

            foreach (var nodeName in reader.EnumerateSubElements())
            {
                switch (nodeName)
                {
                    case "Comment":
                        RegenerateSingleComment(m_CommentPartManager, reader, textualEditorEnabled);
                        break;
                    default:
                        System.Diagnostics.Debug.Assert(false,
                            "CommentPartManager.RegenerateCommentsPartsFromIFR: invalid node name=" + nodeName);
                        reader.Skip();
                        break;
                }
            }
        }

        private static void RegenerateSingleComment(
            CommentPartManager commentPartManager,
            XmlReader reader,
            bool textualEditorEnabled)
        {
            // An invalid path is only asserted in debug builds; in release builds it is still
            // passed to SetComment.
            var path = new MemberID(reader.ParseStringAttribute("Path"));
            System.Diagnostics.Debug.Assert(path.IsValid);

            foreach (var nodeName in reader.EnumerateSubElements())
            {
                switch (nodeName)
                {
                    case "DictEntry":
                        // new CultureInfo throws CultureNotFoundException for a name it does not
                        // recognise, which stops the whole read.
                        var dictEntryCulture = new CultureInfo(reader["Language"]);
                        string text = ConvertSpecialCharachters(reader.ReadInnerXml());
                        // there are comments in IFR root, because they are interface comments
                        // due to handle with special xml characters, we do not read comment
                        // from the text element ('ReadElementString'), but rather read the comment element directly
                        commentPartManager.SetComment(path, text, dictEntryCulture);
                        // Each DictEntry overwrites the invariant-culture text, so with entries
                        // for "en-US" and then "de-DE", the invariant culture ends up holding the
                        // German text.
                        if (textualEditorEnabled)
                        {
                            // in textual view only use invariant culture for comments
                            commentPartManager.SetComment(path, text, CultureInfo.InvariantCulture);
                        }
                        break;
                    default:
                        System.Diagnostics.Debug.Assert(false,
                            "CommentPartManager.RegenerateSingleComment: Invalid node name=" + nodeName);
                        reader.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes the five predefined XML entities left in raw inner XML; for example, "a &amp;lt;
        /// b &amp;amp;&amp;amp; c" becomes "a &lt; b &amp;&amp; c". Null or empty input is returned
        /// unchanged, and numeric character references such as &amp;#10; are left as they are.
        /// </summary>
        public static string ConvertSpecialCharachters(string s)
        {
            var txtField = s;
            if (!string.IsNullOrEmpty(txtField))
            {
                txtField = txtField.Replace("&apos;", "'");
                txtField = txtField.Replace("&quot;", "\"");
                txtField = txtField.Replace("&gt;", ">");
                txtField = txtField.Replace("&lt;", "<");
                // &amp; is replaced last so that a text like &amp;lt; becomes &lt; instead of
                // being decoded twice into <.
                txtField = txtField.Replace("&amp;", "&");
            }

            return txtField;
        }
    }
}
