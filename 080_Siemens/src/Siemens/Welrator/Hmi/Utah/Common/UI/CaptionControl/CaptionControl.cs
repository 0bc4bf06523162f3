/*
 * Draws a caption bar. It fills the background with the active or inactive theme color, draws the
 * caption text cut down with trailing dots to fit, and can draw a close button and a pin button
 * taken from bitmaps loaded once into static fields. OnPaint works out the button rectangles
 * rcClose and rcPin, and the mouse handlers then hit-test against them, so the buttons only
 * respond after at least one paint. Mouse move tracks hover and repaints only the button whose
 * state changed. Mouse down and up decide whether a click happened and raise OnButtonClickedEvent
 * with Close, Auto or Normal; clicking the pin also toggles the pinned mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.CaptionControl
{
	public class CaptionControl : UTAHControl, ICaption
	{
		/// <summary>
		/// Pixel padding above and below the caption text; it feeds the height computed in
		/// OnFontChanged.
		/// </summary>
		private static int TextOffsetTop = 3;
		private static int TextOffsetBottom = 1;

		/// <summary>
		/// Button layout offsets in pixels: the close button sits ImageOffsetRight from the right
		/// edge, and the pin sits ImageDistanceBetween to its left.
		/// </summary>
		private static int ImageOffsetTop = 0;
		private static int ImageOffsetBottom = 0;
		private static int ImageOffsetRight = 1;
		private static int ImageDistanceBetween = 1;

		/// <summary>
		/// Bitmaps shared by every instance and filled by InitializeImages; a null ImageCloseWindow
		/// means nothing has been loaded yet.
		/// </summary>
		private static Bitmap ImagePinPinned = null;
		private static Bitmap ImagePinPinnedMouseOver = null;
		private static Bitmap ImagePinUnpinned = null;
		private static Bitmap ImagePinUnpinnedMouseOver = null;
		private static Bitmap ImageCloseWindow = null;
		private static Bitmap ImageCloseWindowMouseOver = null;

		private bool bAutoMode		= false;	// shows if the window is in pinned or unpinned mode
		private string caption;
		private bool activeCaption = true;

		/// <summary>
		/// Button hit rectangles written by OnPaint and read by the mouse handlers; they stay empty
		/// until the first paint, so no hover is detected before then.
		/// </summary>
		private Rectangle rcClose = new Rectangle();
		private Rectangle rcPin = new Rectangle();
		/// <summary>
		/// Set by a left press, and cleared during a drag whenever the pointer is off a previously
		/// hovered button; OnMouseUp raises an event only while it is true.
		/// </summary>
		private bool bLeftClicked	= false;
		/// <summary>
		/// Hover flags for the pin and close buttons; OnPaint picks the mouse-over images from
		/// them, and both are reset on mouse leave and on mouse up.
		/// </summary>
		private bool bOverAuto		= false;
		private bool bOverClose		= false;
		/// <summary>
		/// Being static, this flag is shared by every CaptionControl. OnMouseMove sets it while a
		/// held pointer is over a button and clears it after repainting a button the pointer left.
		/// </summary>
		private static bool bPaint	= false;

		/// <summary>
		/// Loads the six button bitmaps once, from the resource set of the given type, and makes
		/// each one's top-left pixel color transparent.
		/// </summary>
		private static void InitializeImages(Type typeToInitFrom)
		{
			// Only ImageCloseWindow is checked, so once it is set no later call loads anything,
			// even if a later image in the block failed.
			if (CaptionControl.ImageCloseWindow == null) 
			{
				// load image from resource
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(
					typeToInitFrom
					);

				// An exception is logged through ErrorService; images assigned before the failure
				// keep their values.
				try 
				{
					// create the window buttons
					CaptionControl.ImageCloseWindow = (Bitmap)resources.GetObject("$this.CloseWindow");
					CaptionControl.ImageCloseWindow.MakeTransparent(CaptionControl.ImageCloseWindow.GetPixel(0,0));

					CaptionControl.ImageCloseWindowMouseOver = (Bitmap)resources.GetObject("$this.CloseWindowMouseOver");
					CaptionControl.ImageCloseWindowMouseOver.MakeTransparent(CaptionControl.ImageCloseWindowMouseOver.GetPixel(0,0));

					CaptionControl.ImagePinPinnedMouseOver = (Bitmap)resources.GetObject("$this.PinPinnedMouseOver");
					CaptionControl.ImagePinPinnedMouseOver.MakeTransparent(CaptionControl.ImagePinPinnedMouseOver.GetPixel(0,0));

					CaptionControl.ImagePinPinned = (Bitmap)resources.GetObject("$this.PinPinned");
					CaptionControl.ImagePinPinned.MakeTransparent(CaptionControl.ImagePinPinned.GetPixel(0,0));
				
					CaptionControl.ImagePinUnpinnedMouseOver = (Bitmap)resources.GetObject("$this.PinUnpinnedMouseOver");
					CaptionControl.ImagePinUnpinnedMouseOver.MakeTransparent(CaptionControl.ImagePinUnpinnedMouseOver.GetPixel(0,0));

					CaptionControl.ImagePinUnpinned = (Bitmap)resources.GetObject("$this.PinUnpinned");
					CaptionControl.ImagePinUnpinned.MakeTransparent(CaptionControl.ImagePinUnpinned.GetPixel(0,0));


				}
				catch (Exception e)
				{
					ErrorService.AddMessageToLogFile(System.Reflection.Assembly.GetExecutingAssembly(),e);
				}
			}
		}

		// define an event handler for this custom caption control
		public event ButtonsEventHandler OnButtonClickedEvent;
		
        /// <summary>
        /// isAutoCaption decides whether the pin button is drawn and hit-tested; useButtons decides
        /// whether any button is drawn.
        /// </summary>
        private bool isAutoCaption = true;
        private bool useButtons = true;

		public CaptionControl() : this("No caption set")
		{
		}

		/// <summary>
		/// The run-time type is passed, so a derived control looks up the bitmaps in its own
		/// resource set.
		/// </summary>
		public CaptionControl(string strCaption)
		{
			CaptionControl.InitializeImages(this.GetType());

            // Initial height equals the close image height, since both vertical offsets are 0; the
            // width of 100 is a starting value.
            this.Size = new System.Drawing.Size(100, CaptionControl.ImageCloseWindow.Height + CaptionControl.ImageOffsetTop + CaptionControl.ImageOffsetBottom);
			this.SetStyle(ControlStyles.UserPaint , true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint , true);
			this.SetStyle(ControlStyles.DoubleBuffer , true);
			this.SetStyle(ControlStyles.ResizeRedraw , true);

			this.BackColor = Colors.WindowCaptionActive;
			this.ForeColor = Colors.WindowCaptionTextActive;

			caption = strCaption;
			this.Name = strCaption;
            
			// If this changes the font, OnFontChanged recomputes the height from the text.
			this.Font = FontMetrics.CaptionActive;
		}

        /// <summary>
        /// The chained constructor has already loaded the images before useButtons is stored.
        /// </summary>
        public CaptionControl(string strCaption, bool useButtons) : this(strCaption) 
        {
            this.useButtons = useButtons;
        }

		/// <summary>
		/// The static bitmaps are shared and are not released here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Properties
		/// <summary>
		/// Changing the caption repaints at once through Invalidate and Update, but the height is
		/// not recomputed.
		/// </summary>
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				if (caption != value)
				{
					caption = value;
					Invalidate();
					Update();
				}
			}
		}

		/// <summary>
		/// OnMouseUp toggles the backing field directly and repaints itself, so a pin click does
		/// not pass through this setter.
		/// </summary>
		public bool AutoMode
		{
			get
			{
				return bAutoMode;
			}
			set
			{
				// Stores the flag and requests a repaint so the pin image follows it.
				bAutoMode = value;
				Invalidate();
			}
		}

		public bool IsOverAuto
		{
			get
			{
				return bOverAuto;
			}
		}
		public bool IsOverClose
		{
			get
			{
				return bOverClose;
			}
		}


        /// <summary>
        /// When false, the pin is neither drawn nor hit-tested, and the text may extend up to the
        /// close button.
        /// </summary>
        public bool IsAutoCaption
        {
            get
            {
                return isAutoCaption;
            }
            set
            {
                if (value != isAutoCaption)
                {
                    isAutoCaption = value;
                    Invalidate();
                }
            }
        }

		/// <summary>
		/// Switches between the active and inactive theme color pairs and repaints only when the
		/// value changes.
		/// </summary>
		public bool ActiveCaption
		{
			get
			{
				return activeCaption;
			}
			set
			{
				if (value != activeCaption)
				{
					activeCaption = value;

					if (activeCaption == true)
					{
						BackColor = Theme.Colors.WindowCaptionActive;
						ForeColor = Theme.Colors.WindowCaptionTextActive;
					}
					else
					{
						BackColor = Theme.Colors.WindowCaptionInactive;
						ForeColor = Theme.Colors.WindowCaptionTextInactive;
					}

					Invalidate();
				}
			}
		}
		#endregion

		#region Drawing functions

		/// <summary>
		/// returns with of the given text
		/// </summary>
		private int TextWidth(Graphics g, string strText)
		{
			// Math.Round rounds to even at midpoints, so a width of 56.5 becomes 56 and 57.5
			// becomes 58.
			return (int)Math.Round(TextSize(g, strText).Width);
		}

		/// <summary>
		/// returns height of the given text
		/// </summary>
		private int TextHeight(string strText)
		{
			return (int)Math.Round(TextSize(strText).Height);
		}

		/// <summary>
		/// returns size of the given text
		/// </summary>
		private SizeF TextSize(string strText)
		{
			// A temporary Graphics from the control supplies the measurement and is disposed
			// afterwards.
			Graphics g = this.CreateGraphics();
			SizeF sizeText = this.TextSize(g, strText);
			g.Dispose();
			return sizeText;
		}

		/// <summary>
		/// returns size of the given text
		/// </summary>
		private SizeF TextSize(Graphics g, string strText)
		{
			return g.MeasureString(strText, this.Font);
		}

		#endregion

		// this function gets called when the windows frame is changed and does not fit with our parents bounds
		protected override void SetBoundsCore(
			int x, int y,
			int width, int height,
			BoundsSpecified specified)
		{
			//test whether parent is visible and result is valid
			if (Parent != null && Parent.Visible && Visible)
			{
				// A parent of zero client width is skipped so the control is not squeezed to
				// nothing; for example, a request of 400 inside a 300-wide parent becomes 300.
				if (Parent.ClientSize.Width > 0)
				{
					if (width > Parent.ClientSize.Width)
					{
						width = Parent.ClientSize.Width;
					}
				}
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}

		// this function is called when user changes something on font globally
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);

            // Height is the larger of the text height plus 4 and the close image height; with text
            // 13 and image 16 this gives max(17, 16) = 17.
            int heightCaption = Math.Max(this.TextHeight(this.caption) + TextOffsetTop + TextOffsetBottom, CaptionControl.ImageCloseWindow.Height + ImageOffsetTop + ImageOffsetBottom);
            
			// Only the height changes; the width is kept.
			this.Size = new System.Drawing.Size(this.Width, heightCaption);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.Clear(this.BackColor);

            // Without buttons the text limit is the full client width of this control.
            int redrawTextLastPossiblePosition = this.ClientSize.Width;

            if (this.useButtons)
            {
                // Right-aligned close button: with Width 200 and a 16-pixel image, X = 200 - 17 =
                // 183 and Y = 0.
                this.rcClose = new Rectangle(
                    this.Width - (CaptionControl.ImageCloseWindow.Width + CaptionControl.ImageOffsetRight),
                    CaptionControl.ImageOffsetTop,
                    CaptionControl.ImageCloseWindow.Width, CaptionControl.ImageCloseWindow.Height
                    );

                // The text has to end where the close button starts.
                redrawTextLastPossiblePosition = this.rcClose.Left;

                // Close Button
                if (this.bOverClose)
                {
                    pe.Graphics.DrawImage(CaptionControl.ImageCloseWindowMouseOver, this.rcClose);
                }
                else
                {
                    pe.Graphics.DrawImage(CaptionControl.ImageCloseWindow, this.rcClose);
                }

                // The pin sits to the left of close with a 1-pixel gap: 183 - (16 + 1) = 166,
                // which becomes the new text limit. Its size always comes from ImagePinPinned.
                if (this.isAutoCaption)
                {
                    // Pin Button
                    this.rcPin = new Rectangle(
                        this.rcClose.X - (CaptionControl.ImagePinPinned.Width + CaptionControl.ImageDistanceBetween),
                        CaptionControl.ImageOffsetTop,
                        CaptionControl.ImagePinPinned.Width, CaptionControl.ImagePinPinned.Height
                        );

                    redrawTextLastPossiblePosition = this.rcPin.Left;

                    // In auto mode the unpinned images are shown, otherwise the pinned ones.
                    if (this.bAutoMode)
                    {
                        if (this.bOverAuto)
                        {
                            pe.Graphics.DrawImage(CaptionControl.ImagePinUnpinnedMouseOver, this.rcPin);
                        }
                        else
                        {
                            pe.Graphics.DrawImage(CaptionControl.ImagePinUnpinned, this.rcPin);
                        }
                    }
                    else
                    {
                        if (this.bOverAuto)
                        {
                            pe.Graphics.DrawImage(CaptionControl.ImagePinPinnedMouseOver, this.rcPin);
                        }
                        else
                        {
                            pe.Graphics.DrawImage(CaptionControl.ImagePinPinned, this.rcPin);
                        }
                    }
                }
            }


			pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			pe.Graphics.TextContrast      = 8;

            // Used to centre the text vertically.
            int heightTextHeight = this.TextHeight(this.caption);

            // The limit is an x coordinate, and the text starts at 0, so it also serves as the
            // available width.
            string strTopicCaptionTrimmed = this.StringTo3DotString(pe.Graphics, redrawTextLastPossiblePosition, this.caption);
			
			//draw string
			if (string.Empty != strTopicCaptionTrimmed)
			{
				pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				using (System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(this.ForeColor))
				{
					// Centring uses integer division: Height 17 and text 13 give (17 - 13 + 1) / 2
					// = 2.
					pe.Graphics.DrawString(
						strTopicCaptionTrimmed,
                        this.Font,
						textBrush,
						0,
                        ((Height - heightTextHeight + 1) / 2)
						);
				}
			}
		}

		/// <summary>
		/// Trim text to the column width.
		/// </summary>
		private string StringTo3DotString(Graphics g, int colWidth, string strText)
		{
			// A zero or negative width yields an empty string.
			if (0 < colWidth)
			{
				if (TextWidth(g, strText) > colWidth)
				{
					string str = string.Empty;
					// If even "..." is wider than the column, nothing is drawn.
					int width3Dot = TextWidth(g, "...");
					if (width3Dot > colWidth)
					{
						return string.Empty;
					}
					// The builder's capacity is the text length and its maximum is the text length
					// plus 4, room for every character plus the four dots.
					System.Text.StringBuilder strBuild = new System.Text.StringBuilder(strText.Length, strText.Length + 4);
					// Four dots go in first, and characters are inserted ahead of them one at a
					// time.
					strBuild.Append("....");
					// The loop stops at the first prefix whose width plus four dots reaches
					// colWidth. If none does, str stays empty.
					for (int i = 0; i < strText.Length; i++)
					{
						strBuild.Insert(i, strText[i]);
						if (colWidth <= TextWidth(g, strBuild.ToString()))
						{
							// Dropping the last character removes one dot, so for example
							// "Prope...." becomes "Prope...".
							str = strBuild.ToString(0, strBuild.Length - 1);
							break;
						}
					}
					return str;
				}
				return strText;
			}
			return string.Empty;
		}

		#region mouse event handling
		/// <summary>
		/// While the left button is held, the hover flags stay frozen and only the click state and
		/// the repaints change. Otherwise the hover flags follow the pointer.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool bNewOverClose = false;
			bool bNewOverAuto = false;
			if (e.Button == MouseButtons.Left)
			{
				// Cleared on every drag move, so releasing after dragging off both buttons raises
				// nothing.
				bLeftClicked = false;
				if (rcClose.Contains(e.X, e.Y) == true)
				{
					bNewOverClose = true;
					bLeftClicked = true;
					// A drag counts as a click only if this button was already hovered when the
					// press began.
					if (bOverClose)
					{
						Invalidate(rcClose);
						Update();
					}
					else
					{
						bLeftClicked = false;
					}
					bPaint = true;
				}
				else
				{
					// Repaints the close button once after the held pointer leaves it.
					if (bOverClose && bPaint)
					{
						Invalidate(rcClose);
						Update();
						bPaint = false;
					}
				}
				if (rcPin.Contains(e.X, e.Y) && this.isAutoCaption)
				{
					bNewOverAuto = true;
					bLeftClicked = true;
					if (bOverAuto)
					{
						Invalidate(rcPin);
						Update();
					}
					else
					{
						bLeftClicked = false;
					}
					bPaint = true;
				}
				else
				{
					if (bOverAuto && this.isAutoCaption && bPaint)
					{
						Invalidate(rcPin);
						Update();
						bPaint = false;
					}
				}
			}
			else
			{
				// With no left button held, hover is recomputed and only a button whose state
				// changed is repainted.
				if (rcClose.Contains(e.X, e.Y) == true)
				{
					bNewOverClose = true;
				}
				if (bNewOverClose != bOverClose)
				{
					bOverClose = bNewOverClose;
					Invalidate(rcClose);
					Update();
				}

				if (this.isAutoCaption)
				{
					if (rcPin.Contains(e.X, e.Y) == true)
					{
						bNewOverAuto = true;
					}
					if (bNewOverAuto != bOverAuto)
					{
						bOverAuto = bNewOverAuto;
						Invalidate(rcPin);
						Update();
					}
				}
			}
			// The base handler runs last, after the hover state has been updated.
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			// Clearing hover makes both buttons fall back to their normal images on the next
			// paint.
			bOverClose = bOverAuto = false;
			
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if (e.Button == MouseButtons.Left)
			{
				// Set wherever the press lands; OnMouseUp also requires a hover flag before it
				// raises anything.
				bLeftClicked = true;
			}
            Invalidate();
            Update();
        }

		/// <summary>
		/// On release after a click, the pin toggles auto mode and reports Auto or Normal, and
		/// close reports Close. The event is raised at most once, and all click and hover state is
		/// then reset.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			ButtonEventArgs args = null;
			if (bLeftClicked)
			{
				if (bOverAuto)
				{
					// The mode toggles even when no handler is attached.
					bAutoMode = !bAutoMode;
					if (bAutoMode)
					{
						args = new ButtonEventArgs(ButtonActions.Auto);
					}
					else
					{
						args = new ButtonEventArgs(ButtonActions.Normal);
					}
				}
				// Checked after the pin, so Close replaces a pin action if both flags happen to be
				// set.
				if (bOverClose)
				{
					args = new ButtonEventArgs(ButtonActions.Close);
				}
				if (bOverAuto || bOverClose)
				{
					//raise event
					if (OnButtonClickedEvent != null)
					{
						OnButtonClickedEvent(this, args);
					}
				}
			}
			// Reset so the next click starts from a clean state, whatever the outcome.
			bLeftClicked = bOverClose = bOverAuto = false;
			Invalidate();
			Update();
		}
		#endregion
	}

	//
	// define a new type of event argument; this one will be used to tell subscribing objects which button of the
	// control got pushed.
	//
	public class ButtonEventArgs : EventArgs
	{
		/// <summary>
		/// The action chosen by the click, fixed when the arguments are created and exposed
		/// read-only through IndexAction.
		/// </summary>
		private ButtonActions indexAction;
		public ButtonEventArgs(ButtonActions action)
		{
			indexAction = action;
		}

		public ButtonActions IndexAction
		{
			get { return indexAction; }
		}
	}
}
