/*
 * Models one LineComment: its CommentAttributesOpns, an optional NumBLs integer attribute and an
 * optional text. XML import and export are delegated to a strategy object that defaults to
 * LineCommentLogicV15_1 and is fixed at construction. Fill builds an instance from an STL comment
 * item, and Create turns one back into a CommentItemEOM at a running position. GetCommentDict
 * indexes such items by position. An internal constructor builds an instance from a BRIVOBEX node
 * tree and places its children in StructuredItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class LineCommentOpns : StructuredOpnsClass
	{
		/// <summary>
		/// This has no setter, so only constructors choose the strategy, and Clear keeps it.
		/// </summary>
		private ICalculateInterface CalculateStrategy { get; }

		public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute { get; set; }

		public bool IsNumBLsIntegerAttributeDefined => NumBLsIntegerAttribute != null;

		public TextOpns Text { get; set; }

		public bool IsTextDefined => Text != null;

		public LineCommentOpns()
		{
			CalculateStrategy = GetDefaultLineCommentLogic();
			Attributes = new CommentAttributesOpns();
		}

		/// <summary>
		/// Text is cloned, but NumBLsIntegerAttribute is only assigned, so the copy and the source
		/// share that attribute object.
		/// </summary>
		public LineCommentOpns(LineCommentOpns lineComment)
			: base(lineComment)
		{
			if (lineComment == null)
			{
				throw new ArgumentNullException("lineComment");
			}
			CalculateStrategy = lineComment.CalculateStrategy;
			NumBLsIntegerAttribute = lineComment.NumBLsIntegerAttribute;
			Text = (TextOpns)lineComment.Text?.Clone();
		}

		public LineCommentOpns(ProgrammingLanguage language, CommentAttributesOpns attributes, AttributeTagHandlerOpns<int> numBLsIntegerAttribute, TextOpns text)
		{
			Language = language;
			CalculateStrategy = GetDefaultLineCommentLogic();
			Attributes = attributes;
			NumBLsIntegerAttribute = numBLsIntegerAttribute;
			Text = text;
		}

		/// <summary>
		/// Language must be set before Import, because Import hands the Language property, not its
		/// argument, to the strategy.
		/// </summary>
		public LineCommentOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
		{
			Language = language;
			CalculateStrategy = GetDefaultLineCommentLogic();
			Import(xmlReader, language, parentUId, extraParams);
		}

		/// <summary>
		/// A null lineCommentLogic falls back to the default strategy.
		/// </summary>
		public LineCommentOpns(CommentAttributesOpns commentAttr, TextOpns text, ProgrammingLanguage language = 0, ILineCommentLogic lineCommentLogic = null)
		{
			Attributes = commentAttr;
			Text = text;
			Language = language;
			CalculateStrategy = lineCommentLogic ?? GetDefaultLineCommentLogic();
		}

		private ILineCommentLogic GetDefaultLineCommentLogic()
		{
			return new LineCommentLogicV15_1();
		}

		/// <summary>
		/// Resets the data to an empty comment but keeps the strategy, so the instance can be
		/// imported again.
		/// </summary>
		public override void Clear()
		{
			Attributes = new CommentAttributesOpns();
			Text = null;
			Language = default(ProgrammingLanguage);
			NumBLsIntegerAttribute = null;
		}

		public override void Import(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
		{
			if (CalculateStrategy == null)
			{
				throw new BlockLogicException("LineComment strategy is null");
			}
			CalculateStrategy.Import(this, xmlReader, Language, parentUId, extraParams);
		}

		public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			if (CalculateStrategy == null)
			{
				throw new BlockLogicException("LineComment strategy is null");
			}
			CalculateStrategy.Export(this, xmlWriter, flags);
		}

		public static LineCommentOpns Fill(ICommentItemEOM commentItem)
		{
			if (commentItem == null)
			{
				throw new ArgumentNullException("commentItem");
			}
			LineCommentOpns lineCommentOpns = new LineCommentOpns();
			lineCommentOpns.Attributes = CommentAttributesOpns.Fill(commentItem);
			lineCommentOpns.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Fill(AttributeTypeOpns.Integer, "NumBLs", commentItem.BlanksBeforeComment, true);
			string commentString = commentItem.CommentString;
			// Tabs are stripped from the text, so "a\tb" becomes "ab".
			string text = new string(commentString.Where((char c) => c != '\t').ToArray());
			// Language is still the default here, because the parameterless constructor sets none.
			lineCommentOpns.Text = new TextOpns(new TextAttributesOpns(), text, lineCommentOpns.Language);
			return lineCommentOpns;
		}

		public static ICommentItemEOM Create(LineCommentOpns comment, ref int actPosition, ProgrammingLanguage language = default(ProgrammingLanguage), string parentUId = "")
		{
			if (comment == null)
			{
				throw new ArgumentNullException("comment");
			}
			// For KOP, a NumBLs attribute that is not informative is rejected with the
			// tag-or-attribute message. The later IsKopFup check rejects any NumBLs, informative
			// or not, with the integer-attribute message.
			if (language == ProgrammingLanguage.KOP && comment.IsNumBLsIntegerAttributeDefined && !comment.NumBLsIntegerAttribute.Attributes.IsInformative)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", "NumBLs", parentUId);
			}
			CommentAttributesOpns commentAttributesOpns = (CommentAttributesOpns)comment.Attributes;
			// Inserted comments become block comments and all others line comments, the inverse of
			// CommentAttributesOpns.Fill.
			CommentType commentType = ((!commentAttributesOpns.Inserted) ? CommentType.LineComment : CommentType.BlockComment);
			// The blank count defaults to 1. A non-informative NumBLs of 3 gives 3, while an
			// informative NumBLs is ignored and 1 is kept.
			int numberOfBlanks = 1;
			if (comment.IsNumBLsIntegerAttributeDefined && !comment.NumBLsIntegerAttribute.Attributes.IsInformative)
			{
				numberOfBlanks = comment.NumBLsIntegerAttribute.Value;
			}
			if (language.IsKopFup() && comment.IsNumBLsIntegerAttributeDefined)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedIntegerAttribute", parentUId);
			}
			int lineCommentVersion = 0;
			string text = string.Empty;
			// Without text, the item carries an empty string.
			if (comment.IsTextDefined)
			{
				text = comment.Text.Text;
			}
			CommentItemEOM result = new CommentItemEOM(lineCommentVersion, text, actPosition, commentType, numberOfBlanks);
			// The item takes the current position and the caller's counter moves on: with
			// actPosition 4, the item sits at 4 and actPosition becomes 5.
			actPosition++;
			return result;
		}

		/// <summary>
		/// A null list yields an empty dictionary. Items that share a position overwrite earlier
		/// ones, so positions 0, 2 and 2 give two keys, with the last item under 2.
		/// </summary>
		public static Dictionary<int, ICommentItemEOM> GetCommentDict(IEnumerable<ICommentItemEOM> commentList)
		{
			Dictionary<int, ICommentItemEOM> dictionary = new Dictionary<int, ICommentItemEOM>();
			if (commentList != null)
			{
				foreach (ICommentItemEOM comment in commentList)
				{
					dictionary[comment.CommentPosition] = comment;
				}
			}
			return dictionary;
		}

		public override bool Equals(object obj, bool isImport)
		{
			// A non-LineCommentOpns object, like null, reaches the false return.
			LineCommentOpns lineCommentOpns = obj as LineCommentOpns;
			if (lineCommentOpns == null)
			{
				return false;
			}
			if (!base.Equals(lineCommentOpns, isImport))
			{
				return false;
			}
			// NumBLs and Text are each equal when both are null and unequal when only one is null.
			// Otherwise they are compared with isImport false, whatever flag the caller passed.
			bool areEqual = true;
			if (NumBLsIntegerAttribute != null && lineCommentOpns.NumBLsIntegerAttribute != null)
			{
				areEqual &= NumBLsIntegerAttribute.Equals(lineCommentOpns.NumBLsIntegerAttribute, false);
			}
			else if (NumBLsIntegerAttribute != null || lineCommentOpns.NumBLsIntegerAttribute != null)
			{
				areEqual = false;
			}
			if (Text != null && lineCommentOpns.Text != null)
			{
				areEqual &= Text.Equals(lineCommentOpns.Text, false);
			}
			else if (Text != null || lineCommentOpns.Text != null)
			{
				areEqual = false;
			}
			return areEqual;
		}

		public override object Clone()
		{
			return new LineCommentOpns(this);
		}

		/// <summary>
		/// Builds a comment from an BRIVOBEX node: a LineComment node is not inserted, and any other
		/// node type is cast to the inserted kind to read its bracket flag.
		/// </summary>
		internal LineCommentOpns(ISCLOpennessNode oNode, UIdProvider uidProvider, ProgrammingLanguage language, ILineCommentLogic strategy)
		{
			if (oNode == null)
			{
				throw new ArgumentNullException("oNode");
			}
			if (uidProvider == null)
			{
				throw new ArgumentNullException("uidProvider");
			}
			if (strategy == null)
			{
				throw new ArgumentNullException("strategy");
			}
			Language = language;
			CalculateStrategy = strategy;
			// The attribute UId is drawn from uidProvider before any child's UId.
			Attributes = new CommentAttributesOpns();
			((CommentAttributesOpns)Attributes).UId = uidProvider.GetUId();
			((CommentAttributesOpns)Attributes).IsUIdDefined = true;
			bool inserted = true;
			bool noClosingBrackets = false;
			if (oNode.NodeType == BRIVOBEXOpennessNodeType.LineComment)
			{
				inserted = false;
			}
			else
			{
				// NoClosingBrackets is read from the node itself. In both cases the flags below
				// are marked defined, so both count as given.
				noClosingBrackets = ((ISCLOpennessLineCommentInserted)oNode).NoClosingBracket;
			}
			CommentAttributesOpns commentAttributesOpns = (CommentAttributesOpns)Attributes;
			commentAttributesOpns.Inserted = inserted;
			commentAttributesOpns.IsInsertedDefined = true;
			commentAttributesOpns.NoClosingBrackets = noClosingBrackets;
			commentAttributesOpns.NoClosingBracketsDefined = true;
			// Children are walked in sibling order, and only Text and CommentInserted nodes are
			// kept, each with a fresh UId. They go into StructuredItems, so the Text property
			// stays null.
			for (ISCLOpennessNode firstChild = oNode.FirstChild; firstChild != null; firstChild = firstChild.NextSib)
			{
				switch (firstChild.NodeType)
				{
				case BRIVOBEXOpennessNodeType.Text:
				{
					TextOpns textOpns = new TextOpns(new TextAttributesOpns(uidProvider.GetUId()), firstChild.Text, ProgrammingLanguage.BRIVOBEX);
					StructuredItems.Add(textOpns);
					break;
				}
				case BRIVOBEXOpennessNodeType.CommentInserted:
				{
					CommentOpns commentOpns = new CommentOpns(new CommentTOpns(firstChild, uidProvider), ProgrammingLanguage.BRIVOBEX, new BRIVOBEXCommentLogicV16());
					StructuredItems.Add(commentOpns);
					break;
				}
				}
			}
		}

		/// <summary>
		/// Both overloads defer to BRIVOBEXLineCommentLogicV16; this one supplies its own builder
		/// and returns the text that was appended to it.
		/// </summary>
		internal static string ImportBRIVOBEX(XmlReader xmlReader, ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
		{
			StringBuilder stringBuilder = new StringBuilder();
			BRIVOBEXLineCommentLogicV16.ImportBRIVOBEX(stringBuilder, xmlReader, brivobexOpennessSupport, parentUId);
			return stringBuilder.ToString();
		}

		internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
		{
			BRIVOBEXLineCommentLogicV16.ImportBRIVOBEX(sb, xmlReader, brivobexOpennessSupport, parentUId);
		}
	}
}
