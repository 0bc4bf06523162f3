/*
 * Holds one shared palette of colors and the brushes and pens made from them, for painting the
 * custom controls. Static initializers run in the order they are written, so each brush or pen is
 * built from a color field that is already set. After that they are fixed objects, so assigning a
 * new value to a color field later does not change the brushes or pens made from it. Every caller
 * gets the same brush and pen instances, so a caller that disposes one breaks the painting of
 * every other control that uses it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	class NiceStyle
	{
		#region Public Fields
		public static Color TextColor = Color.FromArgb(0, 0, 0);
		public static Color TextDisabledColor = Color.FromArgb(164, 164, 164);
		public static Color BackColor = Color.FromArgb(215, 211, 206);
		public static Color BackButtonColor = Color.FromArgb(215, 211, 206);
		public static Color BackButtonSelectedColor = Color.FromArgb(178, 186, 214);
		public static Color BackButtonDownColor = Color.FromArgb(133, 146, 181);
		/// <summary>
		/// A system color follows the current system setting, unlike the fixed ARGB values around
		/// it.
		/// </summary>
		public static Color BorderButtonSelectedColor = SystemColors.HotTrack;
		public static Color BorderSeparatorColor = Color.FromArgb(190, 175, 149);
		public static Color BorderDragColor = Color.FromArgb(176, 162, 135);
		public static Color PictureShadowColor = SystemColors.ControlDark;
		public static Color PictureDisabledColor = Color.FromArgb(164, 164, 164);

		/// <summary>
		/// Each brush takes the color field of the same name above it at type initialization, so
		/// the color must stay declared before its brush.
		/// </summary>
		public static Brush TextBrush = new SolidBrush(TextColor);
		public static Brush TextDisabledBrush = new SolidBrush(TextDisabledColor);
		public static Brush BackBrush = new SolidBrush(BackColor);
		public static Brush BackButtonBrush = new SolidBrush(BackButtonColor);
		public static Brush BackButtonSelectedBrush = new SolidBrush(BackButtonSelectedColor);
		public static Brush BackButtonDownBrush = new SolidBrush(BackButtonDownColor);
		public static Brush BorderButtonSelectedBrush = new SolidBrush(BorderButtonSelectedColor);
		public static Brush BorderSeparatorBrush = new SolidBrush(BorderSeparatorColor);
		public static Brush BorderDragBrush = new SolidBrush(BorderDragColor);
		public static Brush PictureShadowBrush = new SolidBrush(PictureShadowColor);
		public static Brush PictureDisabledBrush = new SolidBrush(PictureDisabledColor);

		/// <summary>
		/// These pens use the default width of one, built from the same color fields as the brushes
		/// above.
		/// </summary>
		public static Pen TextPen = new Pen(TextColor);
		public static Pen TextDisabledPen = new Pen(TextDisabledColor);
		public static Pen BackPen = new Pen(BackColor);
		public static Pen BackButtonPen = new Pen(BackButtonColor);
		public static Pen BackButtonSelectedPen = new Pen(BackButtonSelectedColor);
		public static Pen BackButtonDownPen = new Pen(BackButtonDownColor);
		public static Pen BorderButtonSelectedPen = new Pen(BorderButtonSelectedColor);
		public static Pen BorderSeparatorPen = new Pen(BorderSeparatorColor);
		public static Pen BorderDragPen = new Pen(BorderDragColor);
		public static Pen PictureShadowPen = new Pen(PictureShadowColor);
		public static Pen PictureDisabledPen = new Pen(PictureDisabledColor);



		public static Color HotTrackColor = Color.FromArgb(225, 219, 207);
		public static Color TextBackgroundColor = Color.FromArgb(251, 247, 247);
		public static Color TBarBackgroundColor = Color.FromArgb(219, 216, 209);
		public static Color NetBackgroundColor = Color.FromArgb(249, 248, 247);
		public static Color SelectedColor = Color.FromArgb(187, 202, 230);
		public static Color TestColor = Color.FromArgb(178, 186, 214);
		public static Color NetSelectedColor = Color.FromArgb(182, 189, 210);
		public static Color SelectedBorderColor = Color.FromArgb(0, 128, 128);
		public static Color GrayColor = Color.FromArgb(212, 208, 200);
		public static Color SelectedShadowColor = Color.FromArgb(121, 147, 147);


		/// <summary>
		/// These brushes take the values of the color fields declared just above them.
		/// </summary>
		public static Brush HotTrackBrush = new SolidBrush(HotTrackColor);
		public static Brush TextBackgroundBrush = new SolidBrush(NetBackgroundColor);
		public static Brush SelectedBrush = new SolidBrush(NetSelectedColor);
		public static Brush GrayBrush = new SolidBrush(GrayColor);


		/// <summary>
		/// This field must stay above SelectedBorderPen, because that pen reads its width from here
		/// during initialization.
		/// </summary>
		public static float PenThickness = 0.5f;
		public static Pen SelectedBorderPen = new Pen(SystemColors.HotTrack, PenThickness);
		public static Pen GrayPen = new Pen(GrayColor);
		public static Pen ControlGrayPen = new Pen(SystemColors.Control);
		public static Pen BlackBorderPen = new Pen(Color.Black);
		#endregion

		/// <summary>
		/// This brush takes its color from a system setting when the type initializes.
		/// </summary>
		public static Brush AppWorkspaceBrush = new SolidBrush(SystemColors.AppWorkspace);

	}
}
