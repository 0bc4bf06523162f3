/*
 * Renders Openness XML for a line comment as BRIVOBEX comment text, and writes LineComment nodes
 * back to XML. ImportBRIVOBEX requires a UId on the comment attributes. When the first element
 * other than IntegerAttribute appears, it opens the output with "//", or with "(*" for an inserted
 * comment. Each Text or Comment child then goes to TextOpns.ImportBRIVOBEX or
 * CommentOpns.ImportBRIVOBEX, which append to the same builder. An inserted comment is closed with
 * "*)" unless its attributes say there are no closing brackets, and a comment without any Text or
 * Comment child is rejected. Export writes the attributes, an optional IntegerAttribute and the
 * structured items.
 */
using System;
using System.Xml;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Line-comment strategy: BRIVOBEX import emits "//" comments or inserted "(* ... *)" comments, and
    /// export writes a "LineComment" element.
    /// </summary>
    public class BRIVOBEXLineCommentLogicV16 : ILineCommentLogic
    {
        private const string brivobexCommentTag = "//";

        /// <summary>
        /// Inserted comments are wrapped in these brackets; plain comments use only the "//" prefix
        /// and get no end tag.
        /// </summary>
        private const string brivobexInsertedCommentTagBegin = "(*";
        private const string brivobexInsertedCommentTagEnd = "*)";

        public void Import(
                            IOpnsClass opns,
                            XmlReader xmlReader,
                            ProgrammingLanguage language,
                            string parentUId,
                            object extraParams
                            )
        {
            if (opns == null) throw new ArgumentNullException("opns");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            // Only BRIVOBEX is refused. For any other language the call returns without reading,
            // so BRIVOBEX input must go through the static ImportBRIVOBEX.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }

        internal static void ImportBRIVOBEX(
                   StringBuilder sb,                         //out
                   XmlReader xmlReader,
                   ISCLOpennessSupport brivobexOpennessSupport,
                   string parentUId)
        {
            if (sb == null) throw new ArgumentNullException("sb");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            if (brivobexOpennessSupport == null) throw new ArgumentNullException("brivobexOpennessSupport");

            CommentAttributesOpns commentAttrs = new CommentAttributesOpns(xmlReader, parentUId);
            if (!commentAttrs.IsUIdDefined)
            {
                // When a parent UId is known the message names it; otherwise a message without a
                // parent is used.
                if (!string.IsNullOrEmpty(parentUId))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", new MultilingualText[] { "UId", "LineComment", parentUId });
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAttribute", new MultilingualText[] { "UId", "LineComment" });
                }
            }
            // parentUId now holds the comment's own UId, which is passed to the Text and Comment
            // importers and used in later error messages.
            parentUId = commentAttrs.UId.ToString();

            // flagAddedComment means both that the opening tag has been written and that some
            // content was read. numText counts Text elements since the last Comment child.
            bool flagAddedComment = false;
            int numText = 0;

            bool hasNext = false;
            // hasNext lets the loop reuse the node that Skip moved to instead of reading past it.
            while (hasNext || xmlReader.Read())
            {
                hasNext = false;
                if (!xmlReader.IsStartElement()) continue;

                // The opening tag is written once, before the first content element;
                // IntegerAttribute elements that come first do not trigger it.
                if (!flagAddedComment && xmlReader.Name != "IntegerAttribute")
                {
                    string commentTagToAdd = brivobexCommentTag;
                    if (commentAttrs.Inserted)
                    {
                        commentTagToAdd = brivobexInsertedCommentTagBegin;
                    }
                    sb.Append(commentTagToAdd);
                }

                switch (xmlReader.Name)
                {
                    case "Text":
                        XmlReader subTextReader = xmlReader.ReadSubtree();
                        subTextReader.MoveToContent();

                        TextOpns.ImportBRIVOBEX(sb, subTextReader, parentUId);
                        flagAddedComment = true;

                        // A second Text without a Comment between them is a duplicate. For
                        // example, Text, Comment, Text passes because the Comment resets the
                        // count, while Text, Text throws.
                        if (++numText > 1)
                        {
                            throw new UserException("FeedbackOpenness", "Opns_Fbk_DuplicatedNode", new MultilingualText[] { xmlReader.Name, parentUId });
                        }

                        hasNext = true;
                        xmlReader.Skip();
                        break;

                    case "Comment":
                        XmlReader subCommentReader = xmlReader.ReadSubtree();
                        subCommentReader.MoveToContent();

                        CommentOpns.ImportBRIVOBEX(sb, subCommentReader, brivobexOpennessSupport, parentUId);
                        flagAddedComment = true;
                        // Resetting the counter lets each Comment be followed by one more Text.
                        numText = 0;

                        hasNext = true;
                        xmlReader.Skip();
                        break;

                    // IntegerAttribute carries no comment text, so it is consumed without output.
                    case "IntegerAttribute":
                        hasNext = true;
                        xmlReader.Skip();
                        break;

                    // Unknown elements leave hasNext false and end in the unsupported-tag
                    // exception below.
                    default:
                        break;
                }

                if (!hasNext)
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", new MultilingualText[] { xmlReader.Name, parentUId });
                }
            }

            // For example, an inserted comment whose only child is a Text yields "(*", the text,
            // then "*)". With NoClosingBrackets the "*)" is left out, and a plain comment gets
            // just "//" and the text.
            if (flagAddedComment)
            {
                if (commentAttrs.Inserted && !commentAttrs.NoClosingBrackets)
                {
                    sb.Append(brivobexInsertedCommentTagEnd);
                }
            }
            else
            {
                // Reaching here means no Text or Comment child was found, even if IntegerAttribute
                // elements were.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryElement", new MultilingualText[] { "Text", "LineComment", parentUId });
            }
        }

        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (opns == null) throw new ArgumentNullException("opns");
            if (xmlWriter == null) throw new ArgumentNullException("xmlWriter");

            xmlWriter.WriteStartElement("LineComment");
            opns.Attributes.Export(xmlWriter, flags);

            // The node is expected to be a LineCommentOpns, since its IntegerAttribute and
            // structured items are read below.
            LineCommentOpns opns1 = opns as LineCommentOpns;
            // The IntegerAttribute is written only when it is defined and the SpecificInfo flag is
            // set in flags; otherwise the element holds only the attributes and the items.
            if (opns1.IsNumBLsIntegerAttributeDefined &&
                ((CompileUnitExportFlags.SpecificInfo & flags) == CompileUnitExportFlags.SpecificInfo))
            {
                AttributeTagHandlerOpns<int>.Export(
                  xmlWriter,flags,
                  opns1.NumBLsIntegerAttribute);
            }

            // Items are exported in list order, so their XML order matches StructuredItems.
            foreach (IOpnsClass opnsClass in opns1.StructuredItems)
            {
                opnsClass.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }

    }

}
