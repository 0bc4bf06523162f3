/*
 * Declares shared appearance types: horizontal and vertical alignment choices, each with a Default
 * member, a three-way XP theme setting, and delegate signatures for style events. One delegate
 * hands its alignment back through an out parameter rather than a return value.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using DevExpress.Utils;
using DevExpress.Utils.Win.Hook;
using DevExpress.Utils.DragDrop;
using DevExpress.XtraEditors.Design;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.Utils {
	public delegate void ViewStyleGetDefaultHorzAlignment(object sender, out HorzAlignment align);
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	/// <summary>
	/// Each member is a distinct power of two, so options combine with | and are tested with &amp;;
	/// for example UseFont | UseForeColor is 48.
	/// </summary>
	[Flags]
	public enum StyleOptions {
		None = 0,
		StyleEnabled = 1,
		UseBackColor = 2,
		UseDrawEndEllipsis = 4,
		UseDrawFocusRect = 8,
		UseFont = 16,
		UseForeColor = 32,
		UseHorzAlignment = 64,
		UseImage = 128,
		UseWordWrap = 256,
		UseVertAlignment = 512
	}
	public enum XPThemeSupport { Disabled, Enabled, Default }
	public delegate void CheckIsNeedSerializeStyleEventHandler(object sender, CheckIsNeedSerializeStyleEventArgs e);
	public delegate void CreateViewStyleEventHandler(object sender, CreateViewStyleEventArgs e);
}
