/*
 * Serves the theme's colours as static read-only properties, named by the part of the interface
 * they paint. Each getter reads SystemColors anew on every call, so nothing is cached and a change
 * of the Windows colour scheme shows up the next time a control reads it. Only the two
 * invalid-input backgrounds use fixed values.
 */
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The colours of the engineering's theme, by the part of the user interface they are for; they
	/// follow the system's colours (an invalid input is light red).
	/// </summary>
	public static class Colors
	{
		/// <summary>
		/// Window, snap-in, property page and template layout backgrounds all map to
		/// SystemColors.Window. Each is its own property, so remapping one leaves the others
		/// unchanged.
		/// </summary>
		public static Color WindowDefault => SystemColors.Window;

		public static Color DialogBackgroundDefault => SystemColors.Control;

		public static Color DefaultPropertyBackColor => SystemColors.Window;

		/// <summary>
		/// Color.FromArgb with three arguments gives an opaque colour (alpha 255), and it does not
		/// follow the system scheme.
		/// </summary>
		public static Color GridCellInvalidBackground => Color.FromArgb(255, 220, 220);

		public static Color WindowCaptionActive => SystemColors.ActiveCaption;

		/// <summary>
		/// GridBorderDark and GridBorder return the same colour, so code that needs them to differ
		/// must change one of them here.
		/// </summary>
		public static Color GridBorderDark => SystemColors.ControlDark;

		public static Color GridBorder => SystemColors.ControlDark;

		public static Color GridNoInputBackground => SystemColors.Control;

		public static Color DialogBackgroundLightLight => SystemColors.ControlLightLight;

		/// <summary>
		/// DialogBackgroundDark, DialogBackgroundLight and DialogBackgroundLightLight follow the
		/// ControlDark, ControlLight and ControlLightLight system shades.
		/// </summary>
		public static Color DialogBackgroundDark => SystemColors.ControlDark;

		public static Color ApplicationBackground => SystemColors.AppWorkspace;

		public static Color WindowLight => SystemColors.ControlLightLight;

		/// <summary>
		/// Active navigator and tab-panel parts take Highlight, and inactive ones take ControlDark
		/// or Control, so the active state is shown only through the system's selection colour.
		/// </summary>
		public static Color ViewNavigatorActiveBorder => SystemColors.Highlight;

		public static Color TabPanelBorderActiveShadow => SystemColors.ControlDarkDark;

		public static Color InputFieldValidBackground => SystemColors.Window;

		/// <summary>
		/// Built separately from GridCellInvalidBackground but with the same three values, so both
		/// must be changed together for grid cells and input fields to match.
		/// </summary>
		public static Color InputFieldInvalidBackground => Color.FromArgb(255, 220, 220);

		public static Color GridSelectMaskDark => SystemColors.Highlight;

		/// <summary>
		/// GridSelectMask and GridSelectMaskDark both return Highlight.
		/// </summary>
		public static Color GridSelectMask => SystemColors.Highlight;

		public static Color GridIndentRectColor => SystemColors.ControlDark;

		public static Color GridIndentLineColor => SystemColors.ControlDark;

		public static Color GridColumnHeaderCellBackColor => SystemColors.Control;

		public static Color DialogBackgroundLight => SystemColors.ControlLight;

		public static Color DefaultFontForeColor => SystemColors.ControlText;

		public static Color WindowCaptionTextActive => SystemColors.ActiveCaptionText;

		public static Color WindowCaptionInactive => SystemColors.InactiveCaption;

		public static Color TabPanelBorderInactive => SystemColors.ControlDark;

		public static Color TabPanelBorderActive => SystemColors.Highlight;

		public static Color TabPanelBackgroundActive => SystemColors.Window;

		public static Color PropertyTabPage_BackColor => SystemColors.Window;

		public static Color GridColumnHeaderBackground => SystemColors.Control;

		public static Color GridBorderLight => SystemColors.ControlLight;

		public static Color AutoHidePanelFill => SystemColors.Control;

		public static Color WindowCaptionTextInactive => SystemColors.InactiveCaptionText;

		/// <summary>
		/// These are the Windows gradient caption colours, which pair with InactiveCaption and
		/// ActiveCaption in a title bar gradient.
		/// </summary>
		public static Color WindowCaptionInactive2 => SystemColors.GradientInactiveCaption;

		public static Color WindowCaptionActive2 => SystemColors.GradientActiveCaption;

		public static Color ViewNavigatorTextInactiveTab => SystemColors.ControlText;

		/// <summary>
		/// HighlightText is the system's text colour for use on Highlight, which matches
		/// ViewNavigatorBackgroundActiveTab.
		/// </summary>
		public static Color ViewNavigatorTextActiveTab => SystemColors.HighlightText;

		public static Color ViewNavigatorInactiveBorder => SystemColors.ControlDark;

		public static Color ViewNavigatorBackgroundInactiveTab => SystemColors.Control;

		public static Color ViewNavigatorBackgroundActiveTab => SystemColors.Highlight;

		public static Color ViewNavigatorBackground => SystemColors.Control;

		/// <summary>
		/// The ToolTip form sets Info and InfoText on itself directly and does not use these two
		/// properties.
		/// </summary>
		public static Color ToolTipText => SystemColors.InfoText;

		public static Color ToolTipBackground => SystemColors.Info;

		public static Color TemplateLayout_BackColor => SystemColors.Window;

		public static Color TabPanelForegroundInactive => SystemColors.ControlText;

		public static Color TabPanelForegroundActive => SystemColors.ControlText;

		public static Color TabPanelBackgroundInactive => SystemColors.Control;

		public static Color TabPanelBackground => SystemColors.Control;

		public static Color SnapInBackgroundDefault => SystemColors.Window;

		public static Color PropertyTabControl_ShadeColor => SystemColors.ControlLight;

		public static Color PropertyTabControl_ForeColor => SystemColors.ControlText;

		public static Color PropertyTabControl_BackColor => SystemColors.Control;

		public static Color InputFieldReadOnlyBackground => SystemColors.Control;

		/// <summary>
		/// Disabled and read-only text (InputFieldDisabledForeground, GridCellReadOnlyForeground
		/// and DisableForeColor) all use GrayText.
		/// </summary>
		public static Color InputFieldDisabledForeground => SystemColors.GrayText;

		public static Color GridIndicator => SystemColors.ControlText;

		public static Color GridExpandCollapseColor => SystemColors.ControlDarkDark;

		public static Color GridConnectionLine => SystemColors.ControlDark;

		public static Color GridColumnHeaderForeground => SystemColors.ControlText;

		public static Color GridCellReadOnlyForeground => SystemColors.GrayText;

		public static Color GridArrow => SystemColors.ControlText;

		public static Color DisableForeColor => SystemColors.GrayText;

		public static Color ComponentSeparator => SystemColors.ControlDark;

		public static Color CheckBox_BackColor => SystemColors.Control;

		public static Color AutoHidePanelText => SystemColors.ControlText;

		public static Color AutoHidePanelBorder => SystemColors.ControlDark;

		public static Color AutoHidePanelBackground => SystemColors.Control;
	}
}
