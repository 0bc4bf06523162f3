using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	public class ColorGridControl : System.Windows.Forms.Control
	{
		private Color[]			colorPalette;
		private Color			color;
		private SixGunControl	panelSixGun;

		public ColorGridControl()
		{
			colorPalette = null;
			InitalizeRGBTabPage();
		}

		#region Properties
		public Color[] ColorPalette
		{
			get {
				return colorPalette;
			}
			set {
				// Each assignment clears the child controls and builds one view: null or more than
				// 256 entries gives the full picker, under 32 gives the small grid, 32 to 256
				// gives the picker in palette mode.
				colorPalette = value;
				Control[] oldControls = new Control[this.Controls.Count];
				this.Controls.CopyTo(oldControls, 0);
				this.Controls.Clear();
				foreach (Control oldControl in oldControls)
				{
					oldControl.Dispose();
				}
				panelSixGun = null;
				// max count supported is 256 or less
				if (colorPalette == null || colorPalette.Length > 256)
				{
					InitalizeRGBTabPage();
				}
				else
				{
					// Add Tab Color palette
					if (colorPalette.Length < 32)
					{
						Initialize4PaletteTabPage();
					}
					else 
					{
						Initialize256PaletteTabPage();
					}
				}
			}
		}
		public Color Color
		{
			get { return color; }
			set 
			{ 
				color = value; 
				// panelSixGun is reset whenever the palette is set, so only a current picker
				// receives the color here.
				if (panelSixGun != null)
				{
					panelSixGun.Color = color;
				}
			}
		}
		#endregion

		#region Event handling
		public event ColorChangedEventHandler ColorChanged;

		private void OnColorChanged(ColorChangedEventArgs e)
		{
			if (ColorChanged != null)
			{
				ColorChanged(this, e);
			}
		}
		#endregion

		#region Initalization methods
		// Add RGB Color tab 
		private void InitalizeRGBTabPage()
		{
			// Add Six Gun
			panelSixGun		= new SixGunControl(0, colorPalette, color);
			panelSixGun.ColorChanged += new ColorChangedEventHandler(PaletColorChanged);
			panelSixGun.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(panelSixGun);
		}

		// Add Palette Color tab 
		private void Initialize4PaletteTabPage()
		{
			// The palette panel of the color picker, laid out for the palette tab.
			ColorPickerDropDown.ColorPanel colorPanel = new ColorPickerDropDown.ColorPanel(this, 4, 20, 8);
			colorPanel.ColorChanged += new ColorChangedEventHandler(PaletColorChanged);
			colorPanel.MaxColors	= ColorPalette.Length;
			colorPanel.ColorPalette = ColorPalette;
			Panel panel = new Panel();
			// The empty panel's width is half the spare width, and the grid is placed at that
			// offset so it sits centered; this uses Width at the time the palette is set.
			panel.Width = (Width - colorPanel.Width) / 2;
			colorPanel.Location = new Point(panel.Width, 0);
			this.Controls.Add(panel);
			this.Controls.Add(colorPanel);
		}

		// Add Palette Color tab 
		private void Initialize256PaletteTabPage()
		{
			// Add Six Gun
			panelSixGun		= new SixGunControl(256, colorPalette, color);
			panelSixGun.ColorChanged += new ColorChangedEventHandler(PaletColorChanged);
			panelSixGun.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(panelSixGun);
		}

		#endregion

		#region Events handling
		/// <summary>
		/// Every view funnels its color changes into this control's single ColorChanged event.
		/// </summary>
		private void PaletColorChanged(object sender, ColorChangedEventArgs e)
		{
			OnColorChanged (e);
		}
		#endregion
	}
}
