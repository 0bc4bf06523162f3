namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Reflection;
	using System.Resources;
	using Siemens.Welrator.Hmi.Utah.Text;

	/// <summary>
	///  This theme paints the UTAH forms and UTAH controls
	///  Classes which are responsible for
	///	   drawing the Nonclient area and the borders
	///	   drawing the backgrounds and borders of the UTAH controls
	///  all the drawings run through the 
	///  Classes just call the theme's methods
	/// </summary>
	public class ThemePainter
	{
		/// <summary>
		/// Height of the caption area
		/// </summary>
		public static int CaptionHeight = 25;

        #region Caption bitmaps
        /// <summary>
        /// Both caption bitmaps are loaded once and shared by every form; they stay null if loading
        /// fails, and Caption then draws no buttons.
        /// </summary>
        internal static Bitmap imgAppClose = null, 
									  imgAppMinimize = null;

		internal static void Initialize()
		{
			// The null check on the close bitmap alone decides whether loading runs, so after a
			// failed or partial load it is tried again on every paint.
			if (imgAppClose == null)
			{
				// The resource base name must match the embedded resources of the assembly that
				// holds UTAHForm, or GetObject finds nothing.
				ResourceManager rm = new ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Form", Assembly.GetAssembly(typeof(UTAHForm)));
				
				try	
				{
					// Load Caption Close Button
					imgAppClose = (Bitmap)rm.GetObject("AppWindowCloseButton");
					// Load Caption Minimize Button
					imgAppMinimize = (Bitmap)rm.GetObject("AppWindowMinimizeButton");
					if (imgAppClose != null)
					{
						// make the transparent
						imgAppClose.MakeTransparent();
					}
					if (imgAppMinimize != null)
					{
						// make the transparent
						imgAppMinimize.MakeTransparent();
					}
				}
				catch (Exception caughtexcep)
				{
					// Load failures are only logged, so painting goes on without caption buttons
					// instead of throwing.
					Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(Assembly.GetExecutingAssembly(), caughtexcep);
				}
			}
		}
        #endregion

		#region Drawing public functions
		/// <summary>
		/// Draws the caption area of a UTAH form
		/// </summary>
		/// <param name="g">Graphics object in which the border should be drawn</param>
		/// <param name="ptWnd">The location of the window</param>
		/// <param name="szWnd">The size of the window</param>
		/// <param name="bActive">Tells if the caption should be the active one or the inactive one</param>
		/// <param name="borderStyle">Defines the border style of the form</param>
		/// <param name="captionText">The caption text</param>
		public static void NonClientArea(Graphics g, Point ptWnd, Size szWnd, bool bActive, ThemeBorderStyle borderStyle, string captionText)
		{
			// The caption is painted first, then the client background is filled from
			// CaptionHeight downward so it never covers the caption strip.
			Caption(g, ptWnd, szWnd, bActive, captionText);

			using ( SolidBrush brush = new SolidBrush(Theme.Colors.ApplicationBackground) )
			{
				// The fill starts CaptionHeight below ptWnd.Y; with a 200 px high
				// window it fills 175 px below the 25 px caption.
				g.FillRectangle(brush, ptWnd.X, ptWnd.Y + CaptionHeight, szWnd.Width, szWnd.Height - CaptionHeight);
			}
		}

		/// <summary>
		/// Overload
		/// Creates the NCA but without a left top point, instead 0,0 will be used
		/// </summary>
		/// <param name="captionText">The caption text</param>
		public static void NonClientArea(Graphics g, Size szWnd, bool bActive, ThemeBorderStyle wndType, string captionText)
		{
			// This overload places the caption at the origin and does not use wndType.
			Caption(g, new Point(0,0), szWnd, bActive, captionText);

			using ( SolidBrush brush = new SolidBrush(Theme.Colors.ApplicationBackground) )
			{
				g.FillRectangle(brush, 0, CaptionHeight, szWnd.Width, szWnd.Height - CaptionHeight);
			}
		}

		/// <summary>
		/// Returns the rectangle for the caption
		/// </summary>
		/// <param name="ptWnd">location of the caption</param>
		/// <param name="szWnd">size of the caption</param>
		/// <param name="wndType">The WidowsType</param>
		public static Rectangle CaptionRect(Point ptWnd, Size szWnd, ThemeBorderStyle wndType)
		{
			// The height is always CaptionHeight whatever size is passed; wndType does not change
			// the result.
			return new Rectangle(ptWnd.X, ptWnd.Y, szWnd.Width, CaptionHeight);
		}

		/// <summary>
		/// Get Caption Rectangle without a left top specified
		/// Takes 0,0 instead
		/// </summary>
		/// <param name="szWnd">The size of the window</param>
		/// <param name="wndType">WindowType</param>
		public static Rectangle CaptionRect(Size szWnd, ThemeBorderStyle wndType)
		{
			return new Rectangle(0,0, szWnd.Width, CaptionHeight);
		}

		/// <summary>
		/// Draws the caption area of a control
		/// </summary>
		/// <param name="g">Graphics object in which painter should paint</param>
		/// <param name="ptWnd">top left corner of the caption (normally 0,0)</param>
		/// <param name="szWnd">size of the caption</param>
		/// <param name="bActive">Is it the inactive or the active caption</param>
		/// <param name="captionText">Text to paint as the caption text</param>
		public static void Caption(Graphics g, Point ptWnd, Size szWnd, bool bActive, string captionText)
		{
			// Loads the bitmaps lazily so Caption works even if no one called Initialize first.
			Initialize();

			LinearGradientBrush gb = null;
			// check if active or inactive
			if( bActive)
			{
				// The gradient spans the whole window rectangle, but only the top CaptionHeight
				// pixels are filled with it.
				gb = new LinearGradientBrush(new Rectangle(ptWnd, szWnd), Theme.Colors.WindowCaptionActive, Theme.Colors.WindowCaptionActive2, LinearGradientMode.Horizontal);
			}
			else 
			{
				gb = new LinearGradientBrush(new Rectangle(ptWnd, szWnd), Theme.Colors.WindowCaptionInactive, Theme.Colors.WindowCaptionInactive2, LinearGradientMode.Horizontal);
			}

			// draw grandient brush
			g.FillRectangle(gb, ptWnd.X, ptWnd.Y, szWnd.Width, CaptionHeight);

			// for the caption text a bold font has to be used
			Font tahomaBoldFont = FontGenerator.GenerateFont("Tahoma", 14f, FontStyle.Bold);

			// Anti-aliasing is set on the caller's Graphics and is not restored afterwards.
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			
			StringFormat formatTxt = new StringFormat();
			formatTxt.Alignment = StringAlignment.Near;

			// Paint a dark line over the caption text (which is white) to make the caption text enhancing
			using (SolidBrush darkBrush = new SolidBrush(Theme.Colors.DialogBackgroundDark))
			{
				g.DrawString(captionText, tahomaBoldFont, darkBrush, ptWnd.X + 3, ptWnd.Y - 2, formatTxt);
			}

			// Paint the caption text
			using (SolidBrush lightBrush = new SolidBrush(Theme.Colors.DialogBackgroundLight))
			{
				g.DrawString(captionText, tahomaBoldFont, lightBrush, ptWnd.X + 4, ptWnd.Y - 1, formatTxt);
			}

			// if bitmaps are loaded
			if (imgAppClose != null)
			{
				// Paint caption close button
				g.DrawImageUnscaled(imgAppClose, (ptWnd.X + szWnd.Width) - (imgAppClose.Width + 2), 1);
				
				// if two bitmaps are loaded
				if (imgAppMinimize != null)
				{
					// Paint caption minimize button
					g.DrawImageUnscaled(imgAppMinimize, (ptWnd.X + szWnd.Width) - (imgAppClose.Width + imgAppMinimize.Width + 4), 1);
				}
			}
			// dispose generated objects
			formatTxt.Dispose();
			// The font is created per call, so it must be disposed here to avoid leaking GDI
			// handles on each repaint.
			tahomaBoldFont.Dispose();
			gb.Dispose();
		}
		#endregion
	}
}
