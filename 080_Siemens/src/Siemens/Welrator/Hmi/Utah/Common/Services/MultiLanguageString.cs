using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A text shown to the user, resolved from a type's resources in the current UI language.
	/// </summary>
	[Serializable]
	public class MultiLanguageString : MultiLanguageStringData
	{
		public MultiLanguageString(string text)
			: base(text)
		{
		}

		public MultiLanguageString(MultiLanguageStringData data)
			: base(data)
		{
		}

		public MultiLanguageString(string resourceID, Type type)
			: base(resourceID, type)
		{
		}

		public MultiLanguageString(string resourceID, Type type, params object[] arguments)
			: base(resourceID, type, arguments)
		{
		}

		/// <summary>A plain text (not taken from resources).</summary>
		public static explicit operator MultiLanguageString(string text)
		{
			return new MultiLanguageString(text);
		}

		private List<object> appended;

		/// <summary>Adds a part (a text, or another multi language text) after the text; the text, for chaining.</summary>
		public MultiLanguageString Append(object part)
		{
			if (part != null)
			{
				(this.appended ?? (this.appended = new List<object>())).Add(part);
			}
			return this;
		}

		/// <summary>The text with each appended part on a line of its own (for message boxes).</summary>
		public string ToMultilineString()
		{
			if (this.appended == null)
			{
				return base.ToString();
			}
			StringBuilder text = new StringBuilder(base.ToString());
			foreach (object part in this.appended)
			{
				text.Append(Environment.NewLine).Append(part);
			}
			return text.ToString();
		}

		public override string ToString()
		{
			if (this.appended == null)
			{
				return base.ToString();
			}
			StringBuilder text = new StringBuilder(base.ToString());
			foreach (object part in this.appended)
			{
				text.Append(part);
			}
			return text.ToString();
		}
	}
}
