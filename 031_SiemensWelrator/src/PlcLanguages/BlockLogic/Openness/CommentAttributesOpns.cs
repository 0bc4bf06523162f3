/*
 * Holds the optional Inserted and NoClosingBracket flags of a comment element, each paired with a
 * "Defined" flag that records whether it was actually given. Import reads both flags from the
 * current XML element after the shared base attributes, and Fill derives Inserted from an STL
 * comment item. Export writes each flag back only when it is defined. Equals compares the UId pair
 * and both flag pairs, and Clone goes through the protected copy constructor.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class CommentAttributesOpns : GeneralAttributesOpns
	{
		public bool Inserted { get; set; }

		public bool IsInsertedDefined { get; set; }

		public bool NoClosingBracketsDefined { get; set; }

		public bool NoClosingBrackets { get; set; }

		public CommentAttributesOpns()
		{
			IsInsertedDefined = false;
			Inserted = false;
			NoClosingBracketsDefined = false;
			NoClosingBrackets = false;
		}

		public CommentAttributesOpns(int uId)
			: base(uId)
		{
			IsInsertedDefined = false;
			Inserted = false;
			NoClosingBracketsDefined = false;
			NoClosingBrackets = false;
		}

		/// <summary>
		/// Unlike the uId-only overloads, this one sets IsUIdDefined and UId directly from its
		/// arguments instead of passing the UId to the base constructor.
		/// </summary>
		public CommentAttributesOpns(bool isInsertedDefined, bool inserted, bool noClosingBracketsDefined, bool noClosingBrackets, bool isUidDefined, int uId)
		{
			IsUIdDefined = isUidDefined;
			UId = uId;
			IsInsertedDefined = isInsertedDefined;
			Inserted = inserted;
			NoClosingBracketsDefined = noClosingBracketsDefined;
			NoClosingBrackets = noClosingBrackets;
		}

		public CommentAttributesOpns(int uId, bool isInsertedDefined, bool inserted, bool noClosingBracketsDefined = false, bool noClosingBrackets = false)
			: base(uId)
		{
			Inserted = inserted;
			IsInsertedDefined = isInsertedDefined;
			NoClosingBracketsDefined = noClosingBracketsDefined;
			NoClosingBrackets = noClosingBrackets;
		}

		public CommentAttributesOpns(bool isInsertedDefined, bool inserted, bool noClosingBracketsDefined = false, bool noClosingBrackets = false)
		{
			Inserted = inserted;
			IsInsertedDefined = isInsertedDefined;
			NoClosingBracketsDefined = noClosingBracketsDefined;
			NoClosingBrackets = noClosingBrackets;
		}

		/// <summary>
		/// Backs Clone: copies the base state through the base copy constructor, then all four
		/// flags.
		/// </summary>
		protected CommentAttributesOpns(CommentAttributesOpns opns)
			: base(opns)
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}
			IsInsertedDefined = opns.IsInsertedDefined;
			Inserted = opns.Inserted;
			NoClosingBracketsDefined = opns.NoClosingBracketsDefined;
			NoClosingBrackets = opns.NoClosingBrackets;
		}

		public CommentAttributesOpns(XmlReader xmlReader, string parentUId)
		{
			Import(xmlReader, parentUId);
		}

		public override void Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			// Base attributes are read first so that a UId on this element is known. When there is
			// one, it replaces parentUId, so type errors below name this element rather than its
			// parent.
			base.Import(xmlReader, parentUId);
			if (IsUIdDefined)
			{
				parentUId = UId.ToString();
			}
			// A missing or empty attribute leaves Inserted false and undefined; values such as
			// "True" or "false" parse without regard to case and mark it defined.
			string attribute = xmlReader.GetAttribute("Inserted");
			bool result = false;
			if (!string.IsNullOrEmpty(attribute))
			{
				if (bool.TryParse(attribute, out result))
				{
					IsInsertedDefined = true;
				}
				else
				{
					OpnsStaticHelper2.ThrowWrongTypeException("Inserted", typeof(bool).ToString(), attribute, parentUId);
				}
			}
			Inserted = result;
			string attribute2 = xmlReader.GetAttribute("NoClosingBracket");
			bool result2 = false;
			if (!string.IsNullOrEmpty(attribute2))
			{
				if (bool.TryParse(attribute2, out result2))
				{
					NoClosingBracketsDefined = true;
				}
				else
				{
					OpnsStaticHelper2.ThrowWrongTypeException("NoClosingBracket", typeof(bool).ToString(), attribute2, parentUId);
				}
				// NoClosingBrackets is assigned only when the attribute is present, so a missing
				// attribute keeps the current value, whereas Inserted above is set to false either
				// way.
				NoClosingBrackets = result2;
			}
		}

		public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			Export(xmlWriter, flags, this);
		}

		/// <summary>
		/// Only Inserted is set, and it is true exactly when the item is a BlockComment. The
		/// bracket flags stay undefined, so Export omits NoClosingBracket for such an instance.
		/// </summary>
		public static CommentAttributesOpns Fill(Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ICommentItemEOM commentItem)
		{
			if (commentItem == null)
			{
				throw new ArgumentNullException("commentItem");
			}
			return new CommentAttributesOpns
			{
				Inserted = (commentItem.CommentType == Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.CommentType.BlockComment),
				IsInsertedDefined = true
			};
		}

		private static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, CommentAttributesOpns attributes)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			// A null attribute set writes nothing rather than throwing.
			if (attributes == null)
			{
				return;
			}
			// A defined true value is always written, but a defined false value is written only
			// when WithDefaults(flags) returns true. ToLowerInvariant turns "True" into "true",
			// the form Import accepts.
			if (attributes.IsInsertedDefined && (OpnsStaticHelper2.WithDefaults(flags) || attributes.Inserted))
			{
				xmlWriter.WriteAttributeString("Inserted", attributes.Inserted.ToString().ToLowerInvariant());
			}
			if (attributes.NoClosingBracketsDefined && (OpnsStaticHelper2.WithDefaults(flags) || attributes.NoClosingBrackets))
			{
				xmlWriter.WriteAttributeString("NoClosingBracket", attributes.NoClosingBrackets.ToString().ToLowerInvariant());
			}
			// The UId attribute goes after the flag attributes.
			GeneralAttributesOpns.ExportUId(attributes, xmlWriter);
		}

		public override bool Equals(object other, bool isImport)
		{
			if (other == null || !(other is CommentAttributesOpns))
			{
				return false;
			}
			// NoClosingBracket flags take part in the equality test as well.
			bool isEqual = IsUIdDefined.Equals(((CommentAttributesOpns)other).IsUIdDefined) && UId.Equals(((CommentAttributesOpns)other).UId);
			isEqual &= NoClosingBrackets.Equals(((CommentAttributesOpns)other).NoClosingBrackets) && NoClosingBracketsDefined.Equals(((CommentAttributesOpns)other).NoClosingBracketsDefined);
			return isEqual & (Inserted.Equals(((CommentAttributesOpns)other).Inserted) && IsInsertedDefined.Equals(((CommentAttributesOpns)other).IsInsertedDefined));
		}

		/// <summary>
		/// Plain Equals is the two-argument form with isImport false.
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(other, false);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override object Clone()
		{
			return new CommentAttributesOpns(this);
		}
	}
}
