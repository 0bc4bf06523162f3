using System.Collections;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A field of a formatted text (a tag value, a text list entry ...): a fragment that stands for a
	/// value shown in the device, refers to other objects by their handles and is written to the
	/// text's XML as a field element.
	/// </summary>
	public abstract class FieldTextFragment : TextFragment
	{
		private readonly FieldTypes fieldType;

		protected FieldTextFragment(Formats format, string formatTags, string text, FieldTypes fieldType)
			: base(format, formatTags, text)
		{
			this.fieldType = fieldType;
		}

		/// <summary>The kind of field.</summary>
		public FieldTypes FieldType
		{
			get { return this.fieldType; }
		}

		/// <summary>The handles of the objects the field refers to.</summary>
		public virtual IList ReferencedHandles
		{
			get { return new HmiObjectHandle[0]; }
		}

		/// <summary>Puts the new handles in place of the referenced ones; returns the handles replaced.</summary>
		public virtual IList ReplaceHandles(IList replaceHandleList)
		{
			return replaceHandleList;
		}

		/// <summary>The text of the field in the text's plain markup (e.g. "&lt;field&gt;").</summary>
		public virtual string GetPlainText(IContext context)
		{
			return this.GetDisplayText(context);
		}

		/// <summary>Writes the field as a "field" element.</summary>
		public void XmlWrite(XmlTextWriter xmlTextWriter, bool guidAsName)
		{
			this.XmlWriteProlog(xmlTextWriter, guidAsName);
			xmlTextWriter.WriteEndElement();
		}

		/// <summary>Opens the field element and writes its format; subclasses add what they refer to.</summary>
		protected virtual void XmlWriteProlog(XmlTextWriter xmlTextWriter, bool guidAsName)
		{
			xmlTextWriter.WriteStartElement("field");
			xmlTextWriter.WriteAttributeString("format", XmlConvert.ToString((int)this.Format));
			if (this.FormatTags.Length != 0)
			{
				xmlTextWriter.WriteAttributeString("formattags", this.FormatTags);
			}
		}
	}
}
