namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using System.Drawing;

	/// <summary>
	/// This class is used to manage the font dialog in the special case of UITypeEditor of script type
	/// </summary>
	public class ScriptFontAdapter: GeneralFontAdapter
	{
		/// <summary>
		/// Default style Regular style only
		/// </summary>
		public override System.Drawing.FontStyle GetSupportedFontStyles()
		{
			// Script fonts allow the Regular style only.
			return FontStyle.Regular;
		}
	}
}
