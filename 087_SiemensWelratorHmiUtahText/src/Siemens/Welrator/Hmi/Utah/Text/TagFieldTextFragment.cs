using System.Collections;
using System.Text;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A field of a text that shows the value of a tag, in a display type (decimal, hexadecimal,
	/// string ...) and with a length in characters.
	/// </summary>
	public class TagFieldTextFragment : FieldTextFragment
	{
		private HmiObjectHandle handle = HmiObjectHandle.Empty;

		public TagFieldTextFragment(Formats format, string formatTags, string text)
			: base(format, formatTags, text, FieldTypes.Tag)
		{
		}

		/// <summary>The tag shown.</summary>
		public HmiObjectHandle Handle
		{
			get { return this.handle; }
			set { this.handle = value; }
		}

		public DisplayTypes DisplayType { get; set; }

		/// <summary>The places the value takes in the device.</summary>
		public int Length { get; set; }

		public string FormatPattern { get; set; }

		public override int CalcLength
		{
			get { return this.Length; }
		}

		public override IList ReferencedHandles
		{
			get { return new HmiObjectHandle[] { this.handle }; }
		}

		/// <summary>Takes the one new handle where it differs; the returned list has Empty where nothing changed.</summary>
		public override IList ReplaceHandles(IList replaceHandleList)
		{
			if (replaceHandleList == null || replaceHandleList.Count != 1)
			{
				return replaceHandleList;
			}
			IList oldHandleList = new ArrayList(replaceHandleList);
			if (this.handle != (HmiObjectHandle)replaceHandleList[0])
			{
				this.handle = (HmiObjectHandle)replaceHandleList[0];
			}
			else
			{
				oldHandleList[0] = HmiObjectHandle.Empty;
			}
			return oldHandleList;
		}

		/// <summary>The length a field of the display type takes: that of its format pattern where it has one.</summary>
		public static int GetCalcLength(int length, DisplayTypes displayType, string formatPattern)
		{
			if (displayType != DisplayTypes.String && !string.IsNullOrEmpty(formatPattern))
			{
				return formatPattern.Length;
			}
			return length;
		}

		/// <summary>Shows the field as its length in '0' (the places of the value).</summary>
		public override string GetDisplayText(IContext context)
		{
			return new StringBuilder().Append('0', System.Math.Max(0, this.Length)).ToString();
		}

		public override string GetPlainText(IContext context)
		{
			return "<tag>";
		}

		protected override void XmlWriteProlog(XmlTextWriter xmlTextWriter, bool guidAsName)
		{
			base.XmlWriteProlog(xmlTextWriter, guidAsName);
			xmlTextWriter.WriteAttributeString("type", "tag");
			xmlTextWriter.WriteElementString("taghandle", XmlConvert.ToString(this.handle.Id));
			xmlTextWriter.WriteElementString("displaytype", this.DisplayType.ToString());
			xmlTextWriter.WriteElementString("length", XmlConvert.ToString(this.Length));
		}

		public override bool Equals(object obj)
		{
			TagFieldTextFragment other = obj as TagFieldTextFragment;
			return base.Equals(obj) && other.handle == this.handle && other.DisplayType == this.DisplayType && other.Length == this.Length;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ this.handle.GetHashCode() ^ this.Length;
		}
	}
}
