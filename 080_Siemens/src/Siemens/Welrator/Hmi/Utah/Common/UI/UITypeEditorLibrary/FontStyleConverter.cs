using System.ComponentModel;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// Font styles to and from the text the font dialog lists (e.g. "Bold, Italic").
	/// </summary>
	public class FontStyleConverter : EnumConverter
	{
		public FontStyleConverter()
			: base(typeof(FontStyle))
		{
		}
	}
}
