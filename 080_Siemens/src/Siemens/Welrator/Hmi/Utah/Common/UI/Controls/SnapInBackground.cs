/*
 * Paints a right-aligned headline on a user control, with a dark copy behind a white one offset by
 * one pixel, and repaints the whole control on each resize so the text stays at the right edge.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls {
	public class SnapInBackground : UserControl
	{
		#region Fields

		private string headLineText;
		private Font headLineFont;
		private bool headLineTextVisible = true;
		
		#endregion Fields
		
		#region Constructors
		public SnapInBackground()
			: base ()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Properties

		[Localizable (true)]
		public string HeadLineText
		{
			get {
				return this.headLineText;
			}
			set {
				this.headLineText = value;
			}
		}

		public bool HeadLineTextVisible
		{
			get {
				return this.headLineTextVisible;
			}
			set {
				this.headLineTextVisible = value;
			}
		}

		public Font HeadLineFont
		{
			get {
				return this.headLineFont;
			}
			set {
				this.headLineFont = value;
			}
		}

		#endregion Properties

		#region Methods

		protected override void OnPaint(PaintEventArgs pe)
		{						
			// When the headline is hidden the method returns before drawing anything.
			if (!headLineTextVisible)
				return;

			pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

			using (StringFormat stringFormat = new StringFormat())
			{
				// Far alignment makes the x coordinate the right end of the text, so Width - 2
				// puts the dark copy two pixels from the right edge.
				stringFormat.Alignment = StringAlignment.Far;
				
				using (SolidBrush brush = new SolidBrush(Colors.DialogBackgroundDark))
				{
					pe.Graphics.DrawString(headLineText, headLineFont, brush, Width - 2, -1f, stringFormat);
				}
				// The white copy sits one pixel left of and above the dark one, at Width - 3 and
				// -2, so the dark copy shows as a shadow.
				using (SolidBrush brush = new SolidBrush(Color.White))
				{
					pe.Graphics.DrawString(headLineText, headLineFont, brush, Width - 3, -2f, stringFormat);
				}
			}
		}

		/// <summary>
		/// Base OnSizeChanged is called, so SizeChanged subscribers are notified; the whole
		/// control is repainted so the right-aligned text follows the new width.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			Invalidate();			
		}
		#endregion Methods	

		#region Designer Generated Code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			Enabled = false;

			this.headLineFont = FontMetrics.DefaultFont;
            
			this.ResumeLayout(false);
		}

		#endregion Designer Generated Code	
	}
}
