/*
 * Serves the theme's fonts as static properties. The default font and its large and bold forms are
 * built once on first read and cached in static fields, so later changes of the system font do not
 * reach them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The fonts of the engineering's theme, by the part of the user interface they are for; they
	/// follow the system's dialog font.
	/// </summary>
	public static class FontMetrics
	{
		private static Font defaultFont;
		private static Font defaultLargeFont;
		private static Font defaultBoldFont;
		private static Font defaultLargeBoldFont;

		/// <summary>
		/// Falls back to Control.DefaultFont where the system gives no message box font.
		/// </summary>
		public static Font DefaultFont => defaultFont ?? (defaultFont = SystemFonts.MessageBoxFont ?? Control.DefaultFont);

		/// <summary>
		/// Two points larger in the same family, so a 9 pt default gives 11 pt.
		/// </summary>
		public static Font DefaultLargeFont => defaultLargeFont ?? (defaultLargeFont = new Font(DefaultFont.FontFamily, DefaultFont.Size + 2));

		public static Font DefaultBlodFont => defaultBoldFont ?? (defaultBoldFont = new Font(DefaultFont, FontStyle.Bold));

		public static Font DefaultLargeBoldFont => defaultLargeBoldFont ?? (defaultLargeBoldFont = new Font(DefaultLargeFont, FontStyle.Bold));

		public static Font ApplicationFont => DefaultFont;

		public static Font TreeView_Font => DefaultFont;

		public static Font HeadlineFontSmall => DefaultBlodFont;

		public static Font ToolTipFont => SystemFonts.StatusFont ?? DefaultFont;

		public static Font ListViewHeadFont => DefaultFont;

		public static Font DevExpress_Font => DefaultFont;

		public static Font CaptionActive => SystemFonts.CaptionFont ?? DefaultBlodFont;

		public static Font AutoHidePanelFont => DefaultFont;
	}
}
