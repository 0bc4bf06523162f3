/*
 * Reads and writes the XML of a comment element for an IOpnsClass. Export hands the object, cast
 * to CommentOpns, to CommentOpns.Export. Import fills the passed object in place. It takes the
 * attributes first, then an optional IntegerAttribute named NumBLs, then the Text child, which is
 * required. Import expects the reader to be on the comment element's start tag, because the
 * attributes are read before the reader moves.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal class CommentLogicV15_1 : ICommentLogic
    {
        #region ICalculateInterface Members

        /// <inheritdoc/>
        public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter,  CompileUnitExportFlags flags)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // The as cast gives null for any opns that is not a CommentOpns, and
            // CommentOpns.Export then throws ArgumentNullException for it.
            CommentOpns.Export(xmlWriter, flags ,opns as CommentOpns);
        }

        /// <inheritdoc/>
        public virtual void Import(IOpnsClass opns, XmlReader xmlReader, DOLExternal.ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // The attributes are built while the reader is still on the comment element itself,
            // before any Read moves it to a child.
            opns.Attributes = new CommentAttributesOpns(xmlReader, parentUId);

            if (opns.Attributes.IsUIdDefined)
            {
                // From here on, error messages name this element's own UId rather than the UId the
                // caller passed in.
                parentUId = opns.Attributes.UId.ToString();
            }

            opns.Language = language;
            // NoClosingBracket is accepted only for BRIVOBEX comments; any other language fails with
            // this element's UId.
            if (((CommentAttributesOpns)opns.Attributes).NoClosingBracketsDefined)
            {
                if (language != DOLExternal.ProgrammingLanguage.BRIVOBEX)
                {
                    throw new UserException("FeedbackOpenness",
                                "Opns_Fbk_NotSupportedTagOrAttr",
                                "NoClosingBracket",
                                parentUId);
                }
            }

            CommentOpns comment = (CommentOpns)opns;
            // The first Read moves to the first child. If that child is an IntegerAttribute, it
            // must be named NumBLs, and the extra Read moves past it so the Text check below sees
            // the next node.
            if (xmlReader.Read())
            {
                if (xmlReader.Name == "IntegerAttribute")
                {
                    comment.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);
                    if (comment.NumBLsIntegerAttribute != null)
                    {
                        comment.NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
                    }

                    xmlReader.Read();
                }
            }

            // The current node must now be a Text start element. A nested Comment element is
            // rejected with its own message. Anything else, such as an end tag, reports Text as
            // missing under LineComment.
            if (xmlReader.Name== "Text"
                && xmlReader.NodeType == XmlNodeType.Element)
            {
                comment.Text = new TextOpns(xmlReader, language, parentUId);
            }
            else if (xmlReader.Name == "Comment"
                && xmlReader.NodeType == XmlNodeType.Element)
            {
                throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_NotSupportedNode",
                        "Comment",
                        parentUId);
            }
            else
            {
                throw new UserException("FeedbackOpenness",
                       "Openness_FeedBack_MissingMandatoryElement",
                       "Text",
                       "LineComment",
                       parentUId);
            }
        }
        #endregion
    }
}
