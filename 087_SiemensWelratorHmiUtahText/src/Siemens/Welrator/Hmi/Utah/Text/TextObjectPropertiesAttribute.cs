using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// How a text property of an object is edited: its text type, whether it is formatted, multi-line or
	/// word-wrapped, and the property that holds its font.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class TextObjectPropertiesAttribute : Attribute
	{
		private bool isMultiline = true;

		public int TextTypeId { get; set; }

		public bool IsFormattedText { get; set; }

		public bool IsMultiline
		{
			get { return this.isMultiline; }
			set { this.isMultiline = value; }
		}

		public bool WordWrap { get; set; }

		/// <summary>The name of the property that holds the text's font (null where it has none).</summary>
		public string FontPropertyName { get; set; }
	}
}
