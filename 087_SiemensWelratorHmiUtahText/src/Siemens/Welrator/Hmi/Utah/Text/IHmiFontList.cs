using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>A font list of a device: its font in each language.</summary>
	public interface IHmiFontList : IHmiObject
	{
		IFontResource FontResource { get; }

		/// <summary>The font in the editing language.</summary>
		Font Font { get; }

		/// <summary>The greatest size of the string in the fonts of all languages.</summary>
		Size MaxSize(string s, Graphics graphics, bool windowsCE);

		/// <summary>The font of the language.</summary>
		Font this[string languageName] { get; }

		/// <summary>Sets the font of the editing language.</summary>
		void SetFont(Font newFont);

		/// <summary>Sets the font of the language of the given name (null removes it).</summary>
		void SetFont(string languageName, Font newFont);
	}
}
