/*
 * Modal color picker form that keeps the current color as hue, saturation and luminosity on a 0 to
 * 240 scale in the fields h, s and lum, and hands it back through giveColor and buttonPushed when
 * OK is clicked. Its "User" tab has a hue/saturation bitmap, a luminosity strip moved by an
 * ArrowScroll, and HSL and RGB NumericUpDown boxes. The ValueChanged handlers of those boxes
 * convert between the two models through HslRangeToRgb and RgbToHslRange, and flag fields stop
 * each side from echoing back into the other. Its "Standart" tab shows a honeycomb of hexagonal
 * cells plus a gray row; their vertices are built once in the constructor and painted into
 * background bitmaps, and clicks are mapped back to a cell by Contain6 or Contain6BW and copied
 * into the RGB boxes. The constructor has to build the controls, then the palette images, then the
 * cell geometry, then the cell images, because each step reads what the one before set up.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// Implements IModalDialog by forwarding to the Form members; after the dialog closes, callers
	/// read the public buttonPushed and giveColor fields, because the ShowDialog shown here returns
	/// nothing.
	/// </summary>
	public class ColorPaletDialog : System.Windows.Forms.Form, IModalDialog
	{

        #region Private Fields


        /// <summary>
        /// Shared scale for the HSL values: hue runs 0 to 239 and is divided by 239, while
        /// saturation and luminosity run 0 to 240 and are divided by 240, matching the Maximum of
        /// the three HSL boxes; it also sets the width of the gray strip.
        /// </summary>
        private const int hslRange = 240;
        private System.Windows.Forms.Panel panelPreviewColor;
        private System.Windows.Forms.Label label7Color;
        /// <summary>
        /// Set to true only by the OK button and false otherwise, so a caller can tell whether
        /// giveColor was filled by OK.
        /// </summary>
        public bool buttonPushed = false;
        /// <summary>
        /// Result color, computed from h, s and lum when OK is clicked rather than read from the
        /// preview panel.
        /// </summary>
        public Color giveColor;
        private Image imagePallet;
        private Image imagePreviewPallet;
        private Image sixGunImage;
        private Image sixGunImageBW;
        /// <summary>
        /// Current color in range units (lum and s in 0..240, h in 0..239); every handler that
        /// recolors the preview reads these three fields.
        /// </summary>
        private double lum;
        private double h;
        private double s;
        /// <summary>
        /// Cleared by LumText3_ValueChanged while it moves myArrow, so trackBarLuminosity_Scroll
        /// ignores any arrow event caused by that move instead of recomputing lum.
        /// </summary>
        private bool eventEnterValue;
        /// <summary>
        /// Each is false while the matching HSL handler runs; the RGB handlers act only when all
        /// three are true, so RGB text written by an HSL handler is not converted back into HSL.
        /// </summary>
        private bool hueTextEvent;
        private bool satTextEvent;
        private bool lumTextEvent;
        /// <summary>
        /// True while an RGB handler pushes converted values into the HSL boxes; the HSL handlers
        /// then skip rewriting the RGB boxes, so the RGB the user typed is not replaced by the
        /// rounded round-trip result.
        /// </summary>
        private bool iNRGB;
        /// <summary>
        /// Outputs of RgbToHsl, each a fraction in 0..1, which RgbToHslRange then rescales in place
        /// to range units.
        /// </summary>
        private double hFromRGB;
        private double sFromRGB;
        private double lFromRGB;
        /// <summary>
        /// Hexagon geometry in pixels: each cell is 2 * halfx = 14 wide and side + 2 * halfy = 16
        /// tall, and its sloped edges rise halfy = 4 over halfx = 7. The constructor sets these
        /// before any cell list is built.
        /// </summary>
        private int side;
        private int halfx;
        private int halfy;
        /// <summary>
        /// Parallel to listPoint and listPointBW: index k holds the color painted into cell k, so a
        /// hit-test index reads its color directly.
        /// </summary>
        private Color[] sixGunColors;
        private Color[] sixGunColorsBW;
        private TabPage tabPage1;
        private Label label1Hue;
        private Panel colorPicturePanel;
        private TabPage tabPage2;
        private Button buttonOk;
        private Panel panelLuminosity;
        private Label label2Sat;
        private NumericUpDown satText2;
        private TabControl tabControl1;
        private NumericUpDown hueText1;
        private Label label4R;
        private NumericUpDown r4;
        private Label label3Lum;
        private Label label5G;
        private NumericUpDown g5;
        private Label label6B;
        private NumericUpDown b6;
        private NumericUpDown lumText3;
        private Panel sixGunPanel;
        private Panel sixGunPanelBW;
        private ToolTip toolTip1;
        private ArrowScroll myArrow;
        /// <summary>
        /// Each entry is a six-point array ordered top, upper-right, lower-right, bottom,
        /// lower-left, upper-left; Contain6 and Contain6BW depend on that order.
        /// </summary>
        private ArrayList listPoint;
        private ArrayList listPointBW;
        /// <summary>
        /// Scratch arrays; a new one is allocated for every cell so that each list entry keeps its
        /// own vertices.
        /// </summary>
        private System.Drawing.Point[] myPoint;
        private System.Drawing.Point[] myPointBW;
        /// <summary>
        /// Range units per pixel on the palette bitmap: 240 hues fit into about 200 pixels and 241
        /// saturation rows into 160 pixels. The drawing code divides by these factors and the click
        /// handler multiplies by them.
        /// </summary>
        private float zoomHue;
        private float zoomSat;

        #endregion Private Fields


        public ColorPaletDialog()
		{
			zoomSat = 1.5f;
			zoomHue = 1.2f;
			// The controls have to exist before the palettes are drawn, because DrawColorPallete
			// sizes its bitmap from colorPicturePanel.
			InitializComponent();
			// The starting color is hue 0, full saturation and mid luminosity; HslRangeToRgb(0,
			// 240, 120) gives (255, 0, 0), which matches the defaults R = 255, G = 0, B = 0 on the
			// RGB boxes.
			this.h = 0.0;
			this.s = 240.0;
			this.lum = 120.0;
			DrawColorPallete();
			this.colorPicturePanel.BackgroundImage = imagePallet;
			// The flags are raised only after the controls got their start values. Those values
			// were assigned before the ValueChanged handlers were attached, so no handler runs
			// during construction.
			this.eventEnterValue = true;
			this.hueTextEvent = true;
			this.satTextEvent = true;
			this.lumTextEvent = true;
			this.iNRGB = false;
			Color column = HslRangeToRgb(h, s, lum);
			this.panelPreviewColor.BackColor = column;
			// RefreshLuminosityPanel inverts its argument again, so passing 240 - s draws the
			// strip at saturation s, which is 240 here.
			RefreshLuminosityPanel(240-s);
			this.listPoint = new ArrayList();
			this.listPointBW = new ArrayList();
			// The cell geometry has to be set before InititalizeCells and InitializeBlackAndWhite
			// read it, and the point lists have to be filled before DrawSixGuns and DrawSixGunsBW
			// size their color arrays from them.
			this.side = 8;
			this.halfx = 7;
			this.halfy = 4;
			InititalizeCells();
			InitializeBlackAndWhite();
			DrawSixGuns();
			DrawSixGunsBW();
		}

		protected override void Dispose(bool dispose)
		{
			base.Dispose(dispose);
        }

		#region Windows Form Designer generated code

		//Required method for Designer support - do not modify
		//the contents of this method with the code editor

		private void InitializComponent()
		{
			this.myArrow = new ArrowScroll();
			this.label4R = new System.Windows.Forms.Label();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.panelPreviewColor = new System.Windows.Forms.Panel();
			this.r4 = new System.Windows.Forms.NumericUpDown();
			this.label6B = new System.Windows.Forms.Label();
			this.sixGunPanel = new System.Windows.Forms.Panel();
			this.sixGunPanelBW = new System.Windows.Forms.Panel();
			this.colorPicturePanel = new System.Windows.Forms.Panel();
			this.label1Hue = new System.Windows.Forms.Label();
			this.label3Lum = new System.Windows.Forms.Label();
			this.label7Color = new System.Windows.Forms.Label();
			this.label5G = new System.Windows.Forms.Label();
			this.g5 = new System.Windows.Forms.NumericUpDown();
			this.label2Sat = new System.Windows.Forms.Label();
			this.panelLuminosity = new System.Windows.Forms.Panel();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.satText2 = new System.Windows.Forms.NumericUpDown();
			this.buttonOk = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.b6 = new System.Windows.Forms.NumericUpDown();
			this.lumText3 = new System.Windows.Forms.NumericUpDown();
			this.hueText1 = new System.Windows.Forms.NumericUpDown();
			//
			// label4R
			//
			this.label4R.Location = new System.Drawing.Point(90,180);
			this.label4R.Size = new System.Drawing.Size(24,16);
			this.label4R.TabIndex = 7;
			this.label4R.Text = "R";
			this.label4R.Visible = true;
			//
			// panelPreviewColor
			//
			this.panelPreviewColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelPreviewColor.Location = new System.Drawing.Point(285,250);
			this.panelPreviewColor.Size = new System.Drawing.Size(56,32);
			this.panelPreviewColor.TabIndex = 3;
			//
			// r4
			//
			this.r4.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 7f);
			this.r4.Location = new System.Drawing.Point(115,180);
			// The System.Decimal(int[]) constructor takes the low, middle and high 32-bit words
			// plus a flags word, so {255, 0, 0, 0} is the value 255.
			this.r4.Maximum = new System.Decimal(new int[] {
														   255,
														   0,
														   0,
														   0});
			this.r4.Size = new System.Drawing.Size(40,18);
			this.r4.TabIndex = 10;
			this.r4.TextAlign =HorizontalAlignment.Right;
			// R starts at 255 to match the red start color; G and B stay at their default of 0.
			this.r4.Value =  new System.Decimal(new int[] {
															  255,
															  0,
															  0,
															  0});
			this.r4.Visible = true;
			this.r4.ValueChanged += new System.EventHandler(this.R4_ValueChanged);
			//
			// label6B
			//
			this.label6B.Location = new System.Drawing.Point(90,220);
			this.label6B.Size = new System.Drawing.Size(24,16);
			this.label6B.TabIndex = 7;
			this.label6B.Text = "B";
			this.label6B.Visible = true;
			//
			// sixGunPanel
			//
			this.sixGunPanel.Location = new System.Drawing.Point(20,10);
			this.sixGunPanel.Size = new System.Drawing.Size(200,190);
			this.sixGunPanel.TabIndex = 0;
			this.sixGunPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixGunPanel_MouseDown);
			//
			// sixGunPanelBW
			//
			this.sixGunPanelBW.Location = new System.Drawing.Point(0,190);
			// The gray strip uses hslRange (240) as its width, the same width as the bitmap
			// DrawSixGunsBW paints.
			this.sixGunPanelBW.Size = new System.Drawing.Size(hslRange,60);
			this.sixGunPanelBW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SixGunPanelBW_MouseDown);
			//
			// colorPicturePanel
			//
			this.colorPicturePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.colorPicturePanel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.colorPicturePanel.Location = new System.Drawing.Point(8,14);
			// A size of 201 x 160 holds the palette: hue 239 lands at x = 239 / 1.2, about 199,
			// and saturation row 240 lands at y = 160.
			this.colorPicturePanel.Size =new System.Drawing.Size(201,160);
			this.colorPicturePanel.TabIndex = 1;
			this.colorPicturePanel.Visible = true;
			this.colorPicturePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorPicturePanel_MouseDown);
			//
			// label1Hue
			//
			this.label1Hue.Location = new System.Drawing.Point(8,180);
			this.label1Hue.Size = new System.Drawing.Size(24,16);
			this.label1Hue.TabIndex = 7;
			this.label1Hue.Text = "Hue";
			this.label1Hue.Visible = true;
			//
			// label3Lum
			//
			this.label3Lum.Location = new System.Drawing.Point(8,220);
			this.label3Lum.Size = new System.Drawing.Size(26,16);
			this.label3Lum.TabIndex = 7;
			this.label3Lum.Text = "Lum";
			this.label3Lum.Visible = true;
			//
			// label7Color
			//
			this.label7Color.Location = new System.Drawing.Point(285,220);
			this.label7Color.Size = new System.Drawing.Size(40,23);
			this.label7Color.TabIndex = 8;
			this.label7Color.Text = "Color";
			//
			// label5G
			//
			this.label5G.Location = new System.Drawing.Point(90,200);
			this.label5G.Size = new System.Drawing.Size(24,16);
			this.label5G.TabIndex = 7;
			this.label5G.Text = "G";
			this.label5G.Visible = true;
			//
			// g5
			//
			this.g5.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 7f);
			this.g5.Location = new System.Drawing.Point(115,200);
			this.g5.Maximum = new System.Decimal(new int[] {
														   255,
														   0,
														   0,
														   0});
			this.g5.Size = new System.Drawing.Size(40,18);
			this.g5.TabIndex = 11;
			this.g5.TextAlign = HorizontalAlignment.Right;
			this.g5.Visible = true;
			this.g5.ValueChanged += new System.EventHandler(this.G5_ValueChanged);
			//
			// label2Sat
			//
			this.label2Sat.Location = new System.Drawing.Point(8,200);
			this.label2Sat.Size = new System.Drawing.Size(24,16);
			this.label2Sat.TabIndex = 7;
			this.label2Sat.Text = "Sat";
			this.label2Sat.Visible = true;
			//
			// panelLuminosity
			//
			this.panelLuminosity.Location = new System.Drawing.Point(230,14);
			// The strip is 160 pixels tall because 240 luminosity steps divided by zoomSat (1.5)
			// give 160.
			this.panelLuminosity.Size = new System.Drawing.Size(15,160);
			this.panelLuminosity.TabIndex = 5;
			this.panelLuminosity.Visible = true;
			//
			// myArrow
			//
			this.myArrow.Location = new System.Drawing.Point(217, 9);
			this.myArrow.Size = new System.Drawing.Size(10,170);
			// Arrow moves reach trackBarLuminosity_Scroll through this event.
			this.myArrow.ArrowValueEvent += new ArrowEventHandler(this.trackBarLuminosity_Scroll);
			//
			// tabPage2
			//
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label6B,
																					this.label5G,
																					this.label4R,
																					this.b6,
																					this.g5,
																					this.r4,
																					this.label3Lum,
																					this.lumText3,
																					this.label2Sat,
																					this.satText2,
																					this.label1Hue,
																					this.hueText1,
																					this.colorPicturePanel,
																					this.panelLuminosity,
																					this.myArrow});
			this.tabPage2.Size = new System.Drawing.Size(304,328);
			this.tabPage2.Text = "User";
			//
			// tabPage1
			//
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.sixGunPanel,
																				   this.sixGunPanelBW});
			this.tabPage1.Size = new System.Drawing.Size(304,310);
			this.tabPage1.Text = "Standart";
			//
			// satText2
			//
			this.satText2.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 7f);
			this.satText2.Location = new System.Drawing.Point(40,200);
			// Saturation and luminosity allow 0..240, the full hslRange.
			this.satText2.Maximum = new System.Decimal(new int[] {
																	 hslRange,
																	 0,
																	 0,
																	 0});
			this.satText2.Size = new System.Drawing.Size(40,18);
			this.satText2.TabIndex = 7;
			this.satText2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.satText2.Value = new System.Decimal(new int[] {
																   hslRange,
																   0,
																   0,
																   0});
			this.satText2.Visible = true;
			this.satText2.ValueChanged += new System.EventHandler(this.SatText2_ValueChanged);
			//
			// buttonOk
			//
			this.buttonOk.Location = new System.Drawing.Point(285,30);
			this.buttonOk.Size = new System.Drawing.Size(56,22);
			this.buttonOk.TabIndex = 6;
			this.buttonOk.Text = "OK";
			this.buttonOk.Visible = true;
			this.buttonOk.Click += new System.EventHandler(this.ButtonOk_Click);
			//
			// tabControl1
			//
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabPage1,
																					  this.tabPage2});
			// The Standart tab is shown first.
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Location = new System.Drawing.Point(10,10);
			this.tabControl1.Size = new System.Drawing.Size(260,275);
			this.tabControl1.TabIndex = 13;
			//
			// b6
			//
			this.b6.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 7f);
			this.b6.Location = new System.Drawing.Point(115,220);
			this.b6.Maximum = new System.Decimal(new int[] {
														   255,
														   0,
														   0,
														   0});
			this.b6.Size = new System.Drawing.Size(40,18);
			this.b6.TabIndex = 12;
			this.b6.TextAlign = HorizontalAlignment.Right;
			this.b6.Visible = true;
			this.b6.ValueChanged += new System.EventHandler(this.B6_ValueChanged);

			//
			// lumText3
			//
			this.lumText3.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 7f);
			this.lumText3.Location = new System.Drawing.Point(40,220);
			this.lumText3.Maximum = new System.Decimal(new int[] {
																 hslRange,
																 0,
																 0,
																 0});
			this.lumText3.Size = new System.Drawing.Size(40,18);
			this.lumText3.TabIndex = 9;
			this.lumText3.TextAlign = HorizontalAlignment.Right;
			this.lumText3.Value = new System.Decimal(new int[] {
															   120,
															   0,
															   0,
															   0});
			this.lumText3.Visible = true;
			this.lumText3.ValueChanged += new System.EventHandler(this.LumText3_ValueChanged);
			//
			// hueText1
			//
			this.hueText1.CausesValidation = false;
			this.hueText1.Font = FontGenerator.GenerateFont("Microsoft Sans Serif", 7f);
			this.hueText1.Location = new System.Drawing.Point(40,180);
			// Hue stops at 239 because HslRangeToRgb divides hue by hslRange - 1, so 239 maps to a
			// full 1.0.
			this.hueText1.Maximum = new System.Decimal(new int[] {
																 239,
																 0,
																 0,
																 0});
			this.hueText1.Size = new System.Drawing.Size(40,18);
			this.hueText1.TabIndex = 0;
			this.hueText1.TabStop = false;
			this.hueText1.TextAlign = HorizontalAlignment.Right;
			this.hueText1.Visible = true;
			this.hueText1.ValueChanged += new System.EventHandler(this.HueText1_ValueChanged);

			//
			// this (ColorPaletDialog)
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5,13);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.ClientSize = new System.Drawing.Size(345,300);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabControl1,
																		  this.label7Color,
																		  this.panelPreviewColor,

																		  this.buttonOk});
			this.Text = "Color dialog";
			this.MinimizeBox=false;
			this.MaximizeBox=false;
			this.HelpButton=true;
			this.toolTip1 = new ToolTip();
			this.toolTip1.SetToolTip(this.colorPicturePanel,"Clik over your choice color\nor type your signs under the \ncolor palete and press OK");
		}

		#endregion Windows Form Designer generated code

		/// <summary>
		/// Converts HSL inputs that are all in 0..1 to a Color using two intermediate levels, m1
		/// and m2. HueToColorValue already returns whole values in 0..255, so Convert.ToInt32
		/// receives whole numbers.
		/// </summary>
		private Color hSLToRgb(double H, double S, double L)
		{
			double r, g, b, m1, m2;
			// Zero saturation is gray: every channel is L scaled to 0..255, so L = 0.5 gives
			// Math.Round(127.5) = 128.
			if (S == 0)
			{
				r = Math.Round(255*L);
				g = r;
				b = r;
			}
			else
			{
				// m2 is the upper channel level and m1 = 2L - m2 the lower one; for L = 0.5 and S
				// = 1, m2 is 1.0 and m1 is 0.
				if (L <= 0.5)
				{
					m2 = L * (1 + S);
				}
				else
				{
					m2 = L + S - L * S;
				}
				m1 = 2 * L - m2;
				// Red, green and blue sample the hue a third of a turn apart. For H = 0, red reads
				// at 1/3 (m2, giving 255), green at 0 (m1, giving 0) and blue at -1/3, wrapped to
				// 2/3 (m1, giving 0): pure red.
				r = HueToColorValue(H + (1.0/3.0), m1, m2);
				g = HueToColorValue(H, m1, m2);
				b = HueToColorValue(H - (1.0/3.0), m1, m2);
			}
			Color rgb = Color.FromArgb(Convert.ToInt32(r), Convert.ToInt32(g), Convert.ToInt32(b));
			return rgb;
		}

		/// <summary>
		/// Maps one channel's hue position, a fraction of a turn, to a 0..255 level: it ramps up
		/// over the first sixth, holds m2 up to one half, ramps down until two thirds, then holds
		/// m1.
		/// </summary>
		private double HueToColorValue(double Hue, double M1, double M2)
		{
			// One wrap is enough because callers pass a hue in 0..1 offset by at most one third,
			// so Hue stays within -1/3..4/3.
			if (Hue < 0)
			{
				Hue++;
			}
			else if (Hue > 1)
			{
				Hue--;
			}
			double value;
			if (6 * Hue < 1)
			{
				value = M1 + (M2 - M1) * Hue * 6;
			}
			else if ((2 * Hue) < 1)
			{
				value = M2;
			}
			else if ((3 * Hue) < 2)
			{
				value = M1 + (M2 - M1) * ((2.0 / 3.0) - Hue) * 6;
			}
			else
			{
				value = M1;
			}
			// Scaling and rounding happen here, so hSLToRgb receives channels already in 0..255.
			return Math.Round(255*value);
		}

		/// <summary>
		/// Every color the form computes goes through here. Hue is divided by 239 and saturation
		/// and luminosity by 240, so (159, 240, 120) becomes about (0.665, 1, 0.5), which converts
		/// to roughly (0, 2, 255).
		/// </summary>
		public Color HslRangeToRgb(double H, double S, double L)
		{
			Color rgb = hSLToRgb(H / (hslRange - 1), S / hslRange, L / hslRange);
			return rgb;
		}

		/// <summary>
		/// On a tie it returns a; only RgbToHsl uses Max and Min.
		/// </summary>
		private double Max(double a, double b)
		{
			if (a >= b)
				return a;
			return b;
		}

		private double Min(double a, double b)
		{
			if (a <= b)
				return a;
			return b;
		}

		/// <summary>
		/// Converts 0..255 channels to HSL fractions in 0..1. The results go into hFromRGB,
		/// sFromRGB and lFromRGB rather than being returned, and luminosity is the midpoint of the
		/// largest and smallest channel.
		/// </summary>
		private void RgbToHsl(double r, double g, double b)
		{
			double rr = r / 255.0;
			double gg = g / 255.0;
			double bb = b / 255.0;
			double min, max, delta;
			max = Max(rr, Max(gg, bb));
			min = Min(rr, Min(gg, bb));
			lFromRGB = (max + min) / 2;
			// When all channels are equal the color is gray: hue and saturation are set to 0 and
			// only luminosity carries information.
			if (max == min)
			{
				hFromRGB = 0;
				sFromRGB = 0;
				return;
			}
			else
			{
				delta = max - min;
				// Saturation divides the spread by the sum or by its complement, depending on
				// which half the luminosity falls in; for (0, 0, 255) l is 0.5, so the second
				// formula gives 1 / (2 - 1) = 1.
				if (lFromRGB < 0.5)
				{
					sFromRGB = delta / (max + min);
				}
				else
				{
					sFromRGB = delta / (2.0 - max - min);
				}
				// Hue is counted in sixths from the largest channel: red-based in -1..1,
				// green-based in 1..3, blue-based in 3..5. (0, 0, 255) gives 4, and 4 / 6 is about
				// 0.667.
				if (rr == max)
				{
					hFromRGB = (gg - bb) / delta;
				}
				else if (gg == max)
				{
					hFromRGB = 2.0 + (bb - rr) / delta;
				}
				else
				{
					hFromRGB = 4.0 + (rr - gg) / delta;
				}
				hFromRGB = hFromRGB / 6;
				// Red-dominant colors leaning toward blue give a negative hue, which is wrapped
				// into 0..1 here.
				if (hFromRGB < 0)
				{
					hFromRGB ++;
				}
			}
		}

		/// <summary>
		/// Rescales to the units of the HSL boxes: (0, 0, 255) becomes hue round(0.667 * 239) =
		/// 159, saturation 240 and luminosity 120. The hue fraction from RgbToHsl is at most 5/6,
		/// so the hue here never goes above 199, within the hue box's Maximum.
		/// </summary>
		private void RgbToHslRange(double r, double g, double b)
		{
			RgbToHsl(r, g, b);
			hFromRGB = Math.Round(hFromRGB*(hslRange - 1));
			sFromRGB = Math.Round(sFromRGB*hslRange);
			lFromRGB = Math.Round(lFromRGB*hslRange);
		}

		/// <summary>
		/// Reverses the palette drawing: hue is X * 1.2, and the row value Y * 1.5 is the distance
		/// from full saturation, so the saturation is 240 minus it. For example, a click at (100,
		/// 40) gives hue 120, row 60 and saturation 180.
		/// </summary>
		private void ColorPicturePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int X = e.X;
			int Y = e.Y;
			h = X * zoomHue ;
			s = Y * zoomSat ;
			// The field s keeps the row value, and the saturation passed here is hslRange - s.
			Color column = this.HslRangeToRgb(h, hslRange - s, lum);
			panelPreviewColor.BackColor = column;
			// The results go to the HSL boxes as text. h can be fractional (X = 1 gives 1.2), and
			// luminosity stays as it was.
			hueText1.Text = Convert.ToString(h);
			satText2.Text = Convert.ToString(hslRange - s);
		}

		/// <summary>
		/// Converts the arrow position p to luminosity as (165 - p) * 1.5: p = 5 gives 240, p = 85
		/// gives 120 and p = 165 gives 0. LumText3_ValueChanged uses the inverse of this mapping to
		/// place the arrow.
		/// </summary>
		private void trackBarLuminosity_Scroll(object sender, int p)
		{
			if (eventEnterValue)
			{
				lum = Math.Round((160 - (p - 5)) * 1.5);
				Color column = this.HslRangeToRgb(h, s, lum);
				panelPreviewColor.BackColor = column;
				// Updates lumText3 and the RGB boxes as text, using h and s as they are currently
				// stored.
				lumText3.Text = Convert.ToString(lum);
				r4.Text = Convert.ToString(Convert.ToString(column.R));
				g5.Text = Convert.ToString(Convert.ToString(column.G));
				b6.Text = Convert.ToString(Convert.ToString(column.B));
			}
		}

		/// <summary>
		/// Public, so it can also be called directly; it records that OK was chosen, fixes
		/// giveColor and closes the form.
		/// </summary>
		public void ButtonOk_Click(object sender, System.EventArgs e)
		{
			buttonPushed = true;
			giveColor = HslRangeToRgb(h, s, lum);
			this.Close();
		}

		/// <summary>
		/// Paints the 240 x 241 hue/saturation grid at luminosity 120 into a bitmap the size of
		/// colorPicturePanel. Each sample is a 2 x 2 square at (i / 1.2, j / 1.5), so neighbouring
		/// samples overlap and leave no gaps; row j = 0 at the top is full saturation.
		/// </summary>
		private void DrawColorPallete()
		{
			imagePallet = new Bitmap(colorPicturePanel.Size.Width, colorPicturePanel.Size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			using(Graphics imageGraphics = Graphics.FromImage(imagePallet))
			{
				for(int i = 0; i < hslRange;i++)
				{
					for(int j = 0;j < (hslRange + 1);j++)
					{
						Brush newBrush = new SolidBrush(HslRangeToRgb(i, (hslRange - j), 120));
						imageGraphics.FillRectangle(newBrush,i/zoomHue, j/zoomSat, 2, 2);
						// Each brush is disposed right after use, since the loops create 240 * 241
						// = 57,840 of them.
						newBrush.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Draws 241 luminosity bands at hue h and saturation sS. Band i lies at y = (240 - i) /
		/// 1.5, so white (i = 240) is at the top and black at the bottom, and each band is 2 pixels
		/// tall to cover the 1.5-pixel spacing.
		/// </summary>
		private void DrawPreviewPallete(double sS)
		{
			imagePreviewPallet = new Bitmap(panelLuminosity.Size.Width, panelLuminosity.Size.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			using(Graphics imageGraphics = Graphics.FromImage(imagePreviewPallet))
			{
				for(int i = 0;i < (hslRange + 1);i++)
				{
					Brush newBrush = new SolidBrush(HslRangeToRgb(h, sS, i));
					imageGraphics.FillRectangle(newBrush, 0, (hslRange - i) / zoomSat, panelLuminosity.Size.Width, 2);
					newBrush.Dispose();
				}
			}
		}

		/// <summary>
		/// Takes 240 minus the saturation and undoes that before drawing, so callers pass hslRange
		/// - s.
		/// </summary>
		private void RefreshLuminosityPanel(double sS)
		{
			// The old bitmap is disposed only after the panel points to the new one, so the panel
			// never paints a disposed image.
			Image oldImage = this.panelLuminosity.BackgroundImage;
			DrawPreviewPallete(hslRange - sS);
			this.panelLuminosity.BackgroundImage = imagePreviewPallet;
			if (oldImage != null)
				oldImage.Dispose();
		}

		/// <summary>
		/// Stores the hue, recolors the preview and mirrors the color into the RGB boxes unless an
		/// RGB handler caused this change. It then redraws the luminosity strip for the new hue,
		/// and hueTextEvent stays false for the whole body so that RGB handlers triggered by the
		/// writes do nothing.
		/// </summary>
		private void HueText1_ValueChanged(object sender, System.EventArgs e)
		{
			hueTextEvent = false;
			int a = Convert.ToInt32(hueText1.Value);
			h = a;
			Color column = this.HslRangeToRgb(h, s, lum);
			panelPreviewColor.BackColor = column;
			if (!iNRGB)
			{
				r4.Text = Convert.ToString(column.R);
				g5.Text = Convert.ToString(column.G);
				b6.Text = Convert.ToString(column.B);
			}
			RefreshLuminosityPanel(hslRange - s);
			hueTextEvent = true;
		}

		/// <summary>
		/// Works like the hue handler but for saturation; the strip is redrawn because its colors
		/// depend on s.
		/// </summary>
		private void SatText2_ValueChanged(object sender, System.EventArgs e)
		{
			satTextEvent = false;
			int a = Convert.ToInt32(satText2.Value);
			s = a;
			Color column = this.HslRangeToRgb(h, s, lum);
			panelPreviewColor.BackColor = column;
			if (!iNRGB)
			{
				r4.Text = Convert.ToString(column.R);
				g5.Text = Convert.ToString(column.G);
				b6.Text = Convert.ToString(column.B);
			}
            RefreshLuminosityPanel(hslRange - s);
			satTextEvent = true;
		}

		/// <summary>
		/// Does not redraw the luminosity strip, which already spans every luminosity. Instead it
		/// moves myArrow to 165 - lum / 1.5, so a luminosity of 120 puts the arrow at 85.
		/// </summary>
		private void LumText3_ValueChanged(object sender, System.EventArgs e)
		{
			lumTextEvent = false;
			int a = Convert.ToInt32(lumText3.Value);
			lum = a;
			Color column = this.HslRangeToRgb(h, s, lum);
			panelPreviewColor.BackColor = column;
			if (!iNRGB)
			{
				r4.Text = Convert.ToString(column.R);
				g5.Text = Convert.ToString(column.G);
				b6.Text = Convert.ToString(column.B);
			}
			// eventEnterValue is cleared around the arrow update so the scroll handler cannot
			// recompute lum from the rounded arrow position.
			eventEnterValue = false;
			myArrow.Value = Convert.ToInt32(165 - Math.Round(lum / 1.5));
			eventEnterValue = true;
			lumTextEvent = true;
		}

		/// <summary>
		/// Runs only when no HSL handler is in progress. It converts the three RGB boxes to HSL and
		/// writes hue, saturation and luminosity in that order; each change raises that box's
		/// handler, which recolors from a partly updated h, s and lum, so the final state comes
		/// with the luminosity write.
		/// </summary>
		private void R4_ValueChanged(object sender, System.EventArgs e)
		{
			if (hueTextEvent && satTextEvent && lumTextEvent)
			{
				// iNRGB tells the HSL handlers not to write the RGB boxes back.
				this.iNRGB = true;
				int r = Convert.ToInt32(r4.Value);
				RgbToHslRange(r, Convert.ToInt32(g5.Value), Convert.ToInt32(b6.Value));
				hueText1.Value = Convert.ToDecimal(hFromRGB);
				satText2.Value = Convert.ToDecimal(sFromRGB);
				lumText3.Value = Convert.ToDecimal(lFromRGB);
			}
			// Cleared even when the guard skipped the body.
			this.iNRGB = false;
		}

		/// <summary>
		/// Same flow as R4_ValueChanged, with green read from the box that changed.
		/// </summary>
		private void G5_ValueChanged(object sender, System.EventArgs e)
		{
			if (hueTextEvent && satTextEvent && lumTextEvent)
			{
				this.iNRGB = true;
				int g = Convert.ToInt32(g5.Value);
				RgbToHslRange(Convert.ToInt32(r4.Value), g, Convert.ToInt32(b6.Value));
				hueText1.Value = Convert.ToDecimal(hFromRGB);
				satText2.Value = Convert.ToDecimal(sFromRGB);
				lumText3.Value = Convert.ToDecimal(lFromRGB);
			}
			this.iNRGB = false;
		}

		/// <summary>
		/// Same flow as R4_ValueChanged, with blue read from the box that changed.
		/// </summary>
		private void B6_ValueChanged(object sender, System.EventArgs e)
		{
			if (hueTextEvent && satTextEvent && lumTextEvent)
			{
				this.iNRGB = true;
				int b =  Convert.ToInt32(b6.Value);
				RgbToHslRange(Convert.ToInt32(r4.Value), Convert.ToInt32(g5.Value), b);
				hueText1.Value = Convert.ToDecimal(hFromRGB);
				satText2.Value = Convert.ToDecimal(sFromRGB);
				lumText3.Value = Convert.ToDecimal(lFromRGB);
			}
			this.iNRGB = false;
		}

        /// <summary>
        /// Builds the gray strip layout in listPointBW. It makes two nested rows of small hexagons
        /// (8 cells from x = 74 to 172 at y offset 12, then 7 cells from x = 81 to 165 at offset
        /// 24) and two double-size hexagons, one at x = 38 put at index 0 and one at x = 206 added
        /// last, for 17 cells.
        /// </summary>
        private void InitializeBlackAndWhite()
        {
            int count = 8;
            int x = 0;
            int y = 0;
            int changeOriginy = 0;
            int i;
            int j;
            for (i = 0; i < 2; i++)
            {
                // Each row starts half a cell further right and one row-step (halfy + side = 12)
                // lower, so the second row nests into the first.
                x = 60 + halfx * i;
                changeOriginy += halfy + side;
                for (j = 0; j < count; j++)
                {
                    myPointBW = new System.Drawing.Point[6];
                    x += halfx * 2;
                    myPointBW[0] = new System.Drawing.Point(x, y + changeOriginy);
                    myPointBW[1] = new System.Drawing.Point(x + halfx, y + halfy + changeOriginy);
                    myPointBW[2] = new System.Drawing.Point(x + halfx, y + side + halfy + changeOriginy);
                    myPointBW[3] = new System.Drawing.Point(x, y + side + 2 * halfy + changeOriginy);
                    myPointBW[4] = new System.Drawing.Point(x - halfx, y + side + halfy + changeOriginy);
                    myPointBW[5] = new System.Drawing.Point(x - halfx, y + halfy + changeOriginy);
                    Object o = myPointBW;
                    listPointBW.Add(o);
                }
                count--;
            }
            x = 10;
            y = 10;
            for (i = 0; i < 2; i++)
            {
                myPointBW = new System.Drawing.Point[6];
                // The big cells double halfx, halfy and side, giving 28 x 32 hexagons; i = 0 gives
                // x = 10 + 28 = 38, and i = 1 adds 28 + 140 to reach 206.
                x = x + (2 * halfx) * 2 + i * 140;
                myPointBW[0] = new System.Drawing.Point(x, y);
                myPointBW[1] = new System.Drawing.Point(x + 2 * halfx, y + 2 * halfy);
                myPointBW[2] = new System.Drawing.Point(x + 2 * halfx, y + 2 * side + 2 * halfy);
                myPointBW[3] = new System.Drawing.Point(x, y + 2 * side + 2 * halfy * 2);
                myPointBW[4] = new System.Drawing.Point(x - 2 * halfx, y + 2 * side + 2 * halfy);
                myPointBW[5] = new System.Drawing.Point(x - 2 * halfx, y + 2 * halfy);
                Object o = myPointBW;
                // With the first big cell at index 0 and the second last, the list runs left big
                // cell, small cells, right big cell, which DrawSixGunsBW turns into black through
                // white.
                if (i == 0)
                {
                    listPointBW.Insert(0, o);
                }
                else
                {
                    listPointBW.Add(o);
                }
            }
        }

        /// <summary>
        /// Fills listPoint with 127 hexagons in six triangular groups: 28 cells in rows of 7 down
        /// to 1, four groups of 21 in rows of 6 down to 1, and 15 in rows of 5 down to 1. Each
        /// group starts from the last x and y of the group before it, so the order of blocks and
        /// cells fixes both the layout and the colors DrawSixGuns assigns by index.
        /// </summary>
        private void InititalizeCells()
		{
			int count = 7;
			int x = 0;
			int y = 1;
			for(int i = 0;i < 7 ;i++)
			{
				// Rows step down by halfy + side = 12 and right by halfx = 7, so the first row's
				// cell tops are at x = 63, 77, ... with y = 13.
				x = 49 + halfx * i;
				y = y + halfy + side;
				for(int j = 0;j < count;j++)
				{
					myPoint = new System.Drawing.Point[6];
					x += halfx*2;
					myPoint[0] = new System.Drawing.Point(x,y);
					myPoint[1] = new System.Drawing.Point(x + halfx,y + halfy);
					myPoint[2] = new System.Drawing.Point(x + halfx,y + side + halfy);
					myPoint[3] = new System.Drawing.Point(x,y + side + 2*halfy);
					myPoint[4] = new System.Drawing.Point(x - halfx,y + side + halfy);
					myPoint[5] = new System.Drawing.Point(x - halfx,y + halfy);
					Object o = myPoint;
					listPoint.Add(o);
				}
				count--;
			}
            // The last cell of the first group sets where the second group starts.
            int auxX = x;
            int auxY = y;
			count = 6;

			for(int i = 0;i < 6 ;i ++)
			{
				x = auxX + halfx * i;
				// This group climbs: each row moves 12 pixels up and 7 to the right.
				y = auxY - (halfy + side) * i;
				for(int j = count;j > 0;j --)
				{
					myPoint = new System.Drawing.Point[6];
					x += halfx*2;
					myPoint[0] = new System.Drawing.Point(x,y);
					myPoint[1] = new System.Drawing.Point(x + halfx,y + halfy);
					myPoint[2] = new System.Drawing.Point(x + halfx,y + side + halfy);
					myPoint[3] = new System.Drawing.Point(x,y + side + 2*halfy);
					myPoint[4] = new System.Drawing.Point(x - halfx,y + side + halfy);
					myPoint[5] = new System.Drawing.Point(x - halfx,y + halfy);
					listPoint.Add(myPoint);
				}
				count --;
			}
			// Jumps three cell widths (42 pixels) right and 72 pixels down; the third group then
			// moves left as its rows go down.
			auxX = x + 3 * (2 * halfx);
			auxY = y + 3 * ((side + 2 * halfy)) + 3 * side;
			count = 6;
			for(int i = 0;i < 6 ;i ++)
			{
				x = auxX - halfx * i;
				y = auxY + (halfy + side) * i;
				for(int j = 0;j < count ;j ++)
				{
					myPoint = new System.Drawing.Point[6];
					x -= halfx*2;
					myPoint[0] = new System.Drawing.Point(x,y);
					myPoint[1] = new System.Drawing.Point(x + halfx,y + halfy);
					myPoint[2] = new System.Drawing.Point(x + halfx,y + side + halfy);
					myPoint[3] = new System.Drawing.Point(x,y + side + 2*halfy);
					myPoint[4] = new System.Drawing.Point(x - halfx,y + side + halfy);
					myPoint[5] = new System.Drawing.Point(x - halfx,y + halfy);
					listPoint.Add(myPoint);
				}
				count --;
			}
			// The fourth group starts where the third ended and moves up and to the left.
			auxX = x ;
			auxY = y;
			count = 6;
			for(int i = 0;i < 6 ;i ++)
			{
				x = auxX - halfx * i;
				y = auxY - (halfy + side) * i;
				for(int j = 0;j < count ;j ++)
				{
					myPoint = new System.Drawing.Point[6];
					x -= halfx * 2;
					myPoint[0] = new System.Drawing.Point(x,y);
					myPoint[1] = new System.Drawing.Point(x + halfx,y + halfy);
					myPoint[2] = new System.Drawing.Point(x + halfx,y + side + halfy);
					myPoint[3] = new System.Drawing.Point(x,y + side + 2*halfy);
					myPoint[4] = new System.Drawing.Point(x - halfx,y + side + halfy);
					myPoint[5] = new System.Drawing.Point(x - halfx,y + halfy);
					listPoint.Add(myPoint);
				}
				count --;
			}
			// The fifth group starts half a cell right of and one row above the fourth group's
			// last cell, then moves down and to the left.
			auxX = x + halfx;
			auxY = y - (halfy + side);
			count = 6;
			for(int i = 0;i < 6 ;i ++)
			{
				x = auxX - halfx * i;
				y = auxY + (halfy + side) * i;
				for (int j = 0; j < count; j++)
				{
					myPoint = new System.Drawing.Point[6];
					x -= halfx*2;
					myPoint[0] = new System.Drawing.Point(x,y);
					myPoint[1] = new System.Drawing.Point(x + halfx,y + halfy);
					myPoint[2] = new System.Drawing.Point(x + halfx,y + side + halfy);
					myPoint[3] = new System.Drawing.Point(x,y + side + 2*halfy);
					myPoint[4] = new System.Drawing.Point(x - halfx,y + side + halfy);
					myPoint[5] = new System.Drawing.Point(x - halfx,y + halfy);
					listPoint.Add(myPoint);
				}
				count--;
			}
			// The sixth group, 15 cells, starts 42 pixels right and 72 pixels up and moves up and
			// to the left.
			auxX = x + 3 * (2 * halfx);
			auxY = y - (3 * (side + 2 * halfy) + 3 * side);
			count = 5;
			for(int i = 0;i < 5 ;i ++)
			{
				x = auxX - halfx * i;
				y = auxY - (halfy + side) * i;
				for(int j = 0;j < count ;j ++)
				{
					myPoint = new System.Drawing.Point[6];
					x-=halfx*2;
					myPoint[0] = new System.Drawing.Point(x,y);
					myPoint[1] = new System.Drawing.Point(x + halfx,y + halfy);
					myPoint[2] = new System.Drawing.Point(x + halfx,y + side + halfy);
					myPoint[3] = new System.Drawing.Point(x,y + side + 2*halfy);
					myPoint[4] = new System.Drawing.Point(x - halfx,y + side + halfy);
					myPoint[5] = new System.Drawing.Point(x - halfx,y + halfy);
					listPoint.Add(myPoint);
				}
				count --;
			}
		}

        /// <summary>
        /// Paints every listPoint cell into a 200 x 200 bitmap at full saturation. cont counts
        /// cells from 1; at cells 29, 50, 71, 92 and 113, the first cell of each later group, the
        /// hue goes up by 40 and the luminosity step restarts at 20, so the six groups get hues 0,
        /// 40, 80, 120, 160 and 200.
        /// </summary>
        private void DrawSixGuns()
        {
            sixGunImage = new Bitmap(200, 200, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            using (Graphics imageGraphics = Graphics.FromImage(sixGunImage))
            {
                imageGraphics.FillRectangle(SystemBrushes.Control, 0, 0, 200, 200);
                sixGunColors = new Color[listPoint.Count];
                double i = 0;
                double j = 0;
                int cont = 0;
                System.Drawing.Point[] point;
                Color column;
                for (int k = 0; k < listPoint.Count; k++)
                {
                    cont += 1;
                    if (cont == 29 || cont == 50 || cont == 71 || cont == 92 || cont == 113)
                    {
                        i = 20;
                        j = j + 40;
                    }
                    point = (System.Drawing.Point[])listPoint[k];
                    // The groups with hue 40 and 80 go from dark to light, with luminosity 20, 30,
                    // ... up to 220 over their 21 cells.
                    if (cont >= 29 && cont < 50)
                    {
                        column = HslRangeToRgb(j, 240, i);
                        i = i + 10;
                        Brush newBrush = new SolidBrush(column);
                        imageGraphics.FillPolygon(newBrush, point);
                        sixGunColors[k] = column;
                        newBrush.Dispose();
                    }
                    else if (cont >= 50 && cont < 71)
                    {
                        column = HslRangeToRgb(j, 240, i);
                        i = i + 10;
                        Brush newBrush = new SolidBrush(column);
                        imageGraphics.FillPolygon(newBrush, point);
                        sixGunColors[k] = column;
                        newBrush.Dispose();
                    }
                    else
                    {
                        // The other groups count down by 8: the first runs 240, 232, ... down to
                        // 24 over its 28 cells, and the later ones start at 220.
                        column = HslRangeToRgb(j, 240, 240 - i);
                        i = i + 8;
                        Brush newBrush = new SolidBrush(column);
                        imageGraphics.FillPolygon(newBrush, point);
                        sixGunColors[k] = column;
                        newBrush.Dispose();
                    }
                }
            }
            // The bitmap becomes the panel background, so a Refresh repaints the cells and wipes
            // any outline drawn on top.
            sixGunPanel.BackgroundImage = sixGunImage;
            sixGunPanel.Refresh();
        }

        /// <summary>
        /// Gives cell k luminosity 15k at zero saturation, so the 17 cells run from black (k = 0)
        /// to white (k = 16, luminosity 240); k = 8 gives luminosity 120, which is gray level 128.
        /// </summary>
        private void DrawSixGunsBW()
        {
            sixGunImageBW = new Bitmap(hslRange, 60, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            using (Graphics imageGraphics = Graphics.FromImage(sixGunImageBW))
            {
                imageGraphics.FillRectangle(SystemBrushes.Control, 0, 0, hslRange, 60);
                sixGunColorsBW = new Color[listPointBW.Count];

                for (int k = 0; k < listPointBW.Count; k++)
                {
                    System.Drawing.Point[] point = (System.Drawing.Point[])listPointBW[k];
                    Color column = HslRangeToRgb(0, 0, k * 15);
                    Brush newBrush = new SolidBrush(column);
                    imageGraphics.FillPolygon(newBrush, point);
                    sixGunColorsBW[k] = column;
                    newBrush.Dispose();
                }
            }
            sixGunPanelBW.BackgroundImage = sixGunImageBW;
            sixGunPanelBW.Refresh();
        }

        /// <summary>
        /// Returns the index of the first listPoint cell that contains (x, y), or -1. Each hexagon
        /// is split into a bounding box, four corner boxes around its sloped edges and a middle
        /// band. A point in the band always hits, while a point in a corner box hits only on the
        /// inner side of the edge, whose 4-over-7 slope the factor 0.57 approximates.
        /// </summary>
        private int Contain6(int x, int y)
        {
            System.Drawing.Point[] point;
            for (int j = 0; j < listPoint.Count; j++)
            {
                int count = 0;
                point = (System.Drawing.Point[])listPoint[j];
                // Rectangle.Contains includes the left and top edges but not the right and bottom
                // ones. The corner boxes do not overlap, so at most one loop below uses count,
                // which starts at 0 for each cell.
                Rectangle newRectangle = new System.Drawing.Rectangle(point[5].X, point[0].Y, point[1].X - point[5].X, point[3].Y - point[0].Y);
                Rectangle rectangle1 = new System.Drawing.Rectangle(point[5].X, point[0].Y, point[0].X - point[5].X, point[5].Y - point[0].Y);
                Rectangle rectangle2 = new System.Drawing.Rectangle(point[0].X, point[0].Y, point[1].X - point[0].X, point[1].Y - point[0].Y);
                Rectangle rectangle3 = new System.Drawing.Rectangle(point[3].X, point[2].Y, point[2].X - point[3].X, point[3].Y - point[2].Y);
                Rectangle rectangle4 = new System.Drawing.Rectangle(point[4].X, point[4].Y, point[3].X - point[4].X, point[3].Y - point[4].Y);
                Rectangle rectangle5 = new System.Drawing.Rectangle(point[5].X, point[5].Y, point[1].X - point[5].X, point[4].Y - point[5].Y);
                if (newRectangle.Contains(x, y))
                {
                    if (rectangle1.Contains(x, y))
                    {
                        // The loop only finds count = x - point[5].X + 1. For a cell whose top is
                        // (63, 13), a click at (60, 16) gives count 5 and a limit of 14.15, a hit;
                        // a click at (58, 15) gives a limit of 15.29, a miss.
                        for (int i = point[5].X; i < point[0].X; i++)
                        {
                            count++;
                            if (i == x)
                                if (point[5].Y - count * 0.57 <= y)
                                    return j;
                        }
                    }
                    if (rectangle2.Contains(x, y))
                    {
                        for (int i = point[0].X; i < point[1].X; i++)
                        {
                            count++;
                            if (i == x)
                            {
                                // The upper-right edge falls from point[0], and only this corner
                                // rounds the offset.
                                double dt = Math.Round((double)count * 0.57);
                                if (point[0].Y + dt <= y)
                                    return j;
                            }
                        }
                    }
                    if (rectangle3.Contains(x, y))
                    {
                        // The lower corners test the opposite side: the point must lie above the
                        // edge, measured from point[3] on the right and from point[4] on the left.
                        for (int i = point[3].X; i < point[2].X; i++)
                        {
                            count++;
                            if (i == x)
                            {
                                double dt = (double)count * 0.57;
                                if (point[3].Y - dt >= y)
                                    return j;
                            }
                        }
                    }
                    if (rectangle4.Contains(x, y))
                    {
                        for (int i = point[4].X; i < point[3].X; i++)
                        {
                            count++;
                            if (i == x)
                            {
                                double dt = (double)count * 0.57;
                                if (point[4].Y + dt >= y)
                                    return j;
                            }
                        }
                    }
                    // The middle band between the upper and lower side vertices lies wholly inside
                    // the hexagon.
                    if (rectangle5.Contains(x, y))
                        return j;
                }
            }
            return -1;
        }

        /// <summary>
        /// Refreshes both panels first, so their background bitmaps erase an outline left by an
        /// earlier click on either tab. It then outlines the hit cell with a 3-pixel black pen
        /// under a 2-pixel white one and copies the cell's color into the RGB boxes and the
        /// preview.
        /// </summary>
        private void SixGunPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Drawing through CreateGraphics is not kept in the background bitmap, so the outline
            // lasts only until the panel next repaints.
            using (Graphics imageGraphics = this.sixGunPanel.CreateGraphics())
            {
                this.sixGunPanel.Refresh();
                this.sixGunPanelBW.Refresh();
                int hasColumn = Contain6(e.X, e.Y);
                if (hasColumn != -1)
                {
                    System.Drawing.Point[] point = (System.Drawing.Point[])listPoint[hasColumn];
                    Pen penB = new Pen(Color.Black, 3);
                    Pen pen = new Pen(Color.White, 2);
                    imageGraphics.DrawPolygon(penB, point);
                    imageGraphics.DrawPolygon(pen, point);
                    penB.Dispose();
                    pen.Dispose();
                    r4.Text = Convert.ToString(Convert.ToString(sixGunColors[hasColumn].R));
                    g5.Text = Convert.ToString(Convert.ToString(sixGunColors[hasColumn].G));
                    b6.Text = Convert.ToString(Convert.ToString(sixGunColors[hasColumn].B));
                    panelPreviewColor.BackColor = sixGunColors[hasColumn];
                }
                else
                {
                    // A click outside every cell passes the index -1, as text, to the error
                    // service.
                    DisplayError(Convert.ToString(hasColumn));
                }
            }
        }

        /// <summary>
        /// Gets IUIErrorService through UtahApplication.SnapinContext and shows the text as an
        /// error with an OK button; when no such service is found, nothing is shown.
        /// </summary>
        private void DisplayError(string errorString)
        {
            IUIErrorService uiEServices = ((IServiceProvider)UtahApplication.SnapinContext).GetService(typeof(IUIErrorService)) as IUIErrorService;
            if (uiEServices != null)
            {
                uiEServices.DisplayErrorMessage(this, MessageBoxButtons.OK, UIErrorServiceLevel.ERROR, "", errorString);
            }
        }

        /// <summary>
        /// Same flow as SixGunPanel_MouseDown, but for the gray strip, using Contain6BW and
        /// sixGunColorsBW.
        /// </summary>
        private void SixGunPanelBW_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            using (Graphics imageGraphics = this.sixGunPanelBW.CreateGraphics())
            {
                this.sixGunPanelBW.Refresh();
                this.sixGunPanel.Refresh();
                int hasColumnBw = Contain6BW(e.X, e.Y);
                if (hasColumnBw != -1)
                {
                    System.Drawing.Point[] point = (System.Drawing.Point[])listPointBW[hasColumnBw];
                    Pen penB = new Pen(Color.Black, 3);
                    Pen pen = new Pen(Color.White, 2);
                    imageGraphics.DrawPolygon(penB, point);
                    imageGraphics.DrawPolygon(pen, point);
                    r4.Text = Convert.ToString(Convert.ToString(sixGunColorsBW[hasColumnBw].R));
                    g5.Text = Convert.ToString(Convert.ToString(sixGunColorsBW[hasColumnBw].G));
                    b6.Text = Convert.ToString(Convert.ToString(sixGunColorsBW[hasColumnBw].B));
                    panelPreviewColor.BackColor = sixGunColorsBW[hasColumnBw];
                    penB.Dispose();
                    pen.Dispose();
                }
                else
                {
                    DisplayError(Convert.ToString(hasColumnBw));
                }

            }
        }

        /// <summary>
        /// Same hit test as Contain6, run over listPointBW. The double-size cells keep the same 4:7
        /// edge slope, so 0.57 fits them too; unlike Contain6, the upper-right offset here is not
        /// rounded.
        /// </summary>
        private int Contain6BW(int x, int y)
        {
            System.Drawing.Point[] point;
            for (int j = 0; j < listPointBW.Count; j++)
            {
                int count = 0;
                point = (System.Drawing.Point[])listPointBW[j];
                Rectangle newRectangle = new System.Drawing.Rectangle(point[5].X, point[0].Y, point[1].X - point[5].X, point[3].Y - point[0].Y);
                Rectangle rectangle1 = new System.Drawing.Rectangle(point[5].X, point[0].Y, point[0].X - point[5].X, point[5].Y - point[0].Y);
                Rectangle rectangle2 = new System.Drawing.Rectangle(point[0].X, point[0].Y, point[1].X - point[0].X, point[1].Y - point[0].Y);
                Rectangle rectangle3 = new System.Drawing.Rectangle(point[3].X, point[2].Y, point[2].X - point[3].X, point[3].Y - point[2].Y);
                Rectangle rectangle4 = new System.Drawing.Rectangle(point[4].X, point[4].Y, point[3].X - point[4].X, point[3].Y - point[4].Y);
                Rectangle rectangle5 = new System.Drawing.Rectangle(point[5].X, point[5].Y, point[1].X - point[5].X, point[4].Y - point[5].Y);
                if (newRectangle.Contains(x, y))
                {
                    if (rectangle1.Contains(x, y))
                    {
                        for (int i = point[5].X; i < point[0].X; i++)
                        {
                            count++;
                            if (i == x)
                                if (point[5].Y - count * 0.57 <= y)
                                    return j;
                        }
                    }
                    if (rectangle2.Contains(x, y))
                    {
                        for (int i = point[0].X; i < point[1].X; i++)
                        {
                            count++;
                            if (i == x)
                                if (point[0].Y + count * 0.57 <= y)
                                    return j;
                        }
                    }
                    if (rectangle3.Contains(x, y))
                    {
                        for (int i = point[3].X; i < point[2].X; i++)
                        {
                            count++;
                            if (i == x)
                            {
                                double dt = (double)count * 0.57;
                                if (point[3].Y - dt >= y)
                                    return j;
                            }
                        }
                    }
                    if (rectangle4.Contains(x, y))
                    {
                        for (int i = point[4].X; i < point[3].X; i++)
                        {
                            count++;
                            if (i == x)
                            {
                                double dt = (double)count * 0.57;
                                if (point[4].Y + dt >= y)
                                    return j;
                            }
                        }
                    }
                    if (rectangle5.Contains(x, y))
                        return j;
                }
            }
            return -1;
        }
        #region IModalDialog Members

        /// <summary>
        /// Hides Form.ShowDialog with a void version, so callers get no DialogResult and read
        /// buttonPushed instead.
        /// </summary>
        public new void ShowDialog()
        {
            base.ShowDialog();
        }

        void IModalDialog.Show()
        {
            base.Show();
        }

        void IModalDialog.Close()
        {
            // Resolves to Form.Close, because the explicit implementation cannot be reached
            // through this.
            this.Close();
        }

        /// <summary>
        /// Reads and writes go straight to Form.Location.
        /// </summary>
        System.Drawing.Point IModalDialog.Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        #endregion

    }
}
