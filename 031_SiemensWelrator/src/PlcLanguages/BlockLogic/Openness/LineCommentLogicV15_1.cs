/*
 * Reads and writes the LineComment element for a LineCommentOpns. Export writes the comment
 * attributes, then the NumBLs integer attribute when StoreInfo is set, then the text. Import
 * expects the same order: attributes on the start tag, an optional IntegerAttribute, and then a
 * mandatory Text element.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	internal class LineCommentLogicV15_1 : ILineCommentLogic, ICalculateInterface
	{
		public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			xmlWriter.WriteStartElement("LineComment");
			opns.Attributes.Export(xmlWriter, flags);
			LineCommentOpns lineCommentOpns = opns as LineCommentOpns;
			// NumBLs is written only when it exists and the flags include StoreInfo; otherwise it
			// is dropped on export.
			if (lineCommentOpns.IsNumBLsIntegerAttributeDefined && (flags & CompileUnitExportFlags.StoreInfo) == CompileUnitExportFlags.StoreInfo)
			{
				AttributeTagHandlerOpns<int>.Export(xmlWriter, flags, lineCommentOpns.NumBLsIntegerAttribute);
			}
			if (lineCommentOpns.IsTextDefined)
			{
				lineCommentOpns.Text.Export(xmlWriter, flags);
			}
			xmlWriter.WriteEndElement();
		}

		public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			// From here on, parentUId is this comment's own UId when it has one, so the errors
			// below name the comment itself.
			opns.Attributes = new CommentAttributesOpns(xmlReader, parentUId);
			if (opns.Attributes.IsUIdDefined)
			{
				parentUId = opns.Attributes.UId.ToString();
			}
			opns.Language = language;
			// The NoClosingBracket attribute is accepted only for BRIVOBEX.
			if (((CommentAttributesOpns)opns.Attributes).NoClosingBracketsDefined && language != ProgrammingLanguage.BRIVOBEX)
			{
				throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", "NoClosingBracket", parentUId);
			}
			LineCommentOpns lineCommentOpns = opns as LineCommentOpns;
			// Read moves to the node after the LineComment start tag. Only an IntegerAttribute
			// there is taken as NumBLs, and a second Read moves past it.
			if (xmlReader.Read() && xmlReader.Name == "IntegerAttribute")
			{
				lineCommentOpns.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);
				// The name check runs only when Import returned an object.
				lineCommentOpns.NumBLsIntegerAttribute?.CheckNameAndThrowException("NumBLs", parentUId);
				xmlReader.Read();
			}
			// Text must come next. A Comment element gets its own not-supported error, and
			// anything else reports Text as missing.
			if (xmlReader.Name == "Text" && xmlReader.NodeType == XmlNodeType.Element)
			{
				lineCommentOpns.Text = new TextOpns(xmlReader, language, parentUId, null);
				return;
			}
			if (xmlReader.Name == "Comment" && xmlReader.NodeType == XmlNodeType.Element)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", "Comment", parentUId);
			}
			throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryElement", "Text", "LineComment", parentUId);
		}
	}
}
