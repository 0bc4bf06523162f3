using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.AutoHideControl
{
	/// <summary>
	/// Strip of tabs, one per hidden frame. Hovering a tab starts a 100 ms timer, and then
	/// OnShowAutoFrame is raised for the tab under the pointer.
	/// </summary>
	public class AutoHideControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
	{
		/// <summary>
		/// List order is drawing order, and display names act as keys.
		/// </summary>
		private ArrayList arrAutoHide = new ArrayList();
		private int indexActiveImage			= 0;
		private int defaultTextWidth				= 100;
		private int defaultTextImageHeight		= 10;
		private Point lastPoint;
		private System.Windows.Forms.Timer autoTimer  = null;
		private string nameSlide = null;
		private int offsetImages = 0;
		private int widthTopBottom = 0;
		private int locationTopBottom = 0;

		public event AutoEventHandler OnShowAutoFrame;

		public AutoHideControl()
		{
			Name = "AutoHideControl";
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer , true);

			this.BackColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.AutoHidePanelBackground;
			this.Font = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.FontMetrics.AutoHidePanelFont;

			this.AllowDrop = true;
			autoTimer = new System.Windows.Forms.Timer();
			autoTimer.Tick += new EventHandler(TimerEventProcessor);
			autoTimer.Interval = 100;
		}

		public void StopTimer()
		{
			if (autoTimer != null)
			{
				autoTimer.Stop();
			}
		}

		public int OffsetImagesTopBottom
		{
			set
			{
				this.offsetImages = value;
			}
		}

		public int WidthTopBottom
		{
			get { return widthTopBottom; }
			set { widthTopBottom = value; }
		}
	
		public int LocationTopBottom
		{
			get { return locationTopBottom; }
			set { locationTopBottom = value; }
		}

		/// <summary>
		/// Only remembers the name. The tick recomputes the name from the last pointer position.
		/// </summary>
		public void StartTimer(string nameSlide)
		{
			if (autoTimer != null)
			{
				this.nameSlide = nameSlide;
				autoTimer.Start();
			}
		}

		public void ShowSlide(string nameSlide)
		{
			// Shown, not hidden immediately.
			AutoEventArgs e = new AutoEventArgs(nameSlide, true, false);

			if(OnShowAutoFrame != null)
			{
				OnShowAutoFrame(this, e);
			}
		}

		public void HideSlide(string nameSlide)
		{
			// Hide at once, without the hover delay.
			AutoEventArgs e = new AutoEventArgs(nameSlide, false, true);
			if(OnShowAutoFrame != null)
			{
				OnShowAutoFrame(this, e);
			}
		}

		public void AddNewFrame(string frameText, Icon frameIcon)
		{
			// A duplicate name is ignored.
			AutoHideClass box = ContainsBox(frameText);

			if(box == null)
			{
				box = new AutoHideClass(frameText, frameIcon);
				// Rendered before adding, so the width loop covers only the other frames. Existing
				// frames keep their current text images.
				RenderImages(box);
				arrAutoHide.Add(box);

				// The new frame becomes the active tab.
				indexActiveImage = arrAutoHide.IndexOf(box);
				Invalidate();
			}
		}

		public void RenameFrame(string textFrame, string newName)
		{
			AutoHideClass box = ContainsBox(textFrame);
			if(box != null)
			{
				box.DisplayName = newName;
				RenderImages(box);

				Invalidate();
			}
		}

		public void SetActiveFrameByName(string textFrame)
		{
			AutoHideClass box = ContainsBox(textFrame);
			if(box!= null)
			{
				indexActiveImage = arrAutoHide.IndexOf(box);
			}

			// An index past the end moves back one. It becomes -1 only when the list is empty, and
			// then the strip is hidden.
			indexActiveImage = (indexActiveImage < arrAutoHide.Count) ? indexActiveImage : indexActiveImage - 1;
			if(indexActiveImage < 0) 
			{
				Visible = false;
				return;
			}

			Invalidate();
			Update();
		}

		public void RemoveFrame(string textFrame)
		{
			AutoHideClass box = ContainsBox(textFrame);
			if(box != null)
			{
				arrAutoHide.Remove(box);
			}

			indexActiveImage = (indexActiveImage < arrAutoHide.Count) ? indexActiveImage : indexActiveImage - 1;
			if(indexActiveImage < 0) 
			{
				Visible = false;
				return;
			}

			Invalidate();
			Update();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// Height of "A" plus 1 sets the text image height and the icon square. The control
			// gets that plus 2 each way, and docking stretches the long side.
			defaultTextImageHeight = this.TextHeight("A") + 1;
			Size = new Size(defaultTextImageHeight + 2, defaultTextImageHeight + 2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (autoTimer != null)
				{
					autoTimer.Tick -= new EventHandler(TimerEventProcessor);
					autoTimer.Dispose();
					autoTimer = null;
				}
			}
			base.Dispose( disposing );
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.Clear(this.BackColor);
			
			int basePointX = 0;
			int basePointY = Height / 2;
			int correctionShift = offsetImages + 4;

			bool drawingFromLeft = true;
			Rectangle rectangleSelectedAndAfter = new Rectangle();

			// Correction according to current docking mode

			switch(this.Dock)
			{
				case DockStyle.Left :
					basePointX = 0;
					// Side strips draw top to bottom, starting offsetImages + 4 pixels down.
					basePointY = correctionShift;
					drawingFromLeft = false;
					break;

				case DockStyle.Right :
					// On the right, tabs sit against the right edge.
					basePointX = this.Width - this.defaultTextImageHeight;
					basePointY = correctionShift;
					drawingFromLeft = false;
					break;

				case DockStyle.Top :
					basePointX = correctionShift;
					basePointY = 0;
					break;

				case DockStyle.Bottom :
					basePointX = correctionShift;
					// At the bottom, tabs sit against the bottom edge.
					basePointY = Height - defaultTextImageHeight;
					break;

				default :
					break;
			}

			// Clear surface
			pe.Graphics.Clear(this.BackColor);

			// Make dummy rectangle for inactive region
			rectangleSelectedAndAfter = new Rectangle(0, 0, 10, 10);
			// Tabs follow each other with a 1 pixel gap. Every item needs IconImage and TextImage,
			// which AddNewFrame sets.
			for(int i = 0 ; i < arrAutoHide.Count ; i ++)
			{
				AutoHideClass imageInfo = arrAutoHide[i] as AutoHideClass;

				Rectangle rectangleImage = new Rectangle(basePointX, basePointY, imageInfo.IconImage.Width, imageInfo.IconImage.Height);

				if(indexActiveImage == i)
				{
					// Draw from left to right
					pe.Graphics.DrawImage(imageInfo.IconImage, basePointX, basePointY, imageInfo.IconImage.Width, imageInfo.IconImage.Height);

					if(drawingFromLeft)
					{
						// Active region with ident icon
						// Make the rectangle for active region
						rectangleSelectedAndAfter = new Rectangle(basePointX, 0, imageInfo.IconImage.Width + imageInfo.TextImage.Width, this.Height);
						
						// Redefine new rectangle for active slide
						rectangleImage.Width  = imageInfo.IconImage.Width + imageInfo.TextImage.Width;
						rectangleImage.Height = imageInfo.TextImage.Height;
						
						basePointX += imageInfo.IconImage.Width;
						pe.Graphics.DrawImage(imageInfo.TextImage, basePointX, basePointY, imageInfo.TextImage.Width, imageInfo.TextImage.Height);
						basePointX += imageInfo.TextImage.Width;
					}
					else
					{
						// Active region with ident icon
						// Make the rectangle for active region
						rectangleSelectedAndAfter = new Rectangle(0, basePointY, this.Width, imageInfo.IconImage.Height + imageInfo.TextImage.Height);
						
						// Redefine new rectangle for active slide
						rectangleImage.Width  = imageInfo.TextImage.Width;
						rectangleImage.Height = imageInfo.IconImage.Height + imageInfo.TextImage.Height;

						basePointY += imageInfo.IconImage.Height;

						pe.Graphics.DrawImage(imageInfo.TextImage, basePointX, basePointY, imageInfo.TextImage.Width, imageInfo.TextImage.Height);
						basePointY += imageInfo.TextImage.Height;
					}
				}
				else
				{
					// Inactive Image
					pe.Graphics.DrawImage(imageInfo.IconImage, basePointX, basePointY, imageInfo.IconImage.Width, imageInfo.IconImage.Height);
					rectangleImage.Width  = imageInfo.IconImage.Width;
					rectangleImage.Height = imageInfo.IconImage.Height;

					if(drawingFromLeft)
					{
						// Inactive region
						// Make the rectangle for active and rest inactive region
						rectangleSelectedAndAfter = new Rectangle(basePointX, 0, imageInfo.IconImage.Width, this.Height);
						basePointX += imageInfo.IconImage.Width;
					}
					else
					{
						// Inactive region 
						//Make the rectangle for active and rest inactive region
						rectangleSelectedAndAfter = new Rectangle(0, basePointY, this.Width, imageInfo.IconImage.Height);
						basePointY += imageInfo.IconImage.Height;
					}
				}
				imageInfo.Rectangle = rectangleSelectedAndAfter;

				// The border lies one pixel outside the image. The -1 is there because
				// DrawRectangle includes the right and bottom edges.
				rectangleImage.Inflate(1,1);
				using (System.Drawing.Pen drawingPen = new System.Drawing.Pen(Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.AutoHidePanelBorder))
				{
					pe.Graphics.DrawRectangle(drawingPen, rectangleImage.Left, rectangleImage.Top, rectangleImage.Width - 1, rectangleImage.Height - 1);
				}

				if(drawingFromLeft) basePointX ++; else basePointY ++;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// Trigger activation after mouse move into the window
			if(System.Windows.Forms.Form.ActiveForm != null)
			{
				TriggerActivationByMousePosition(new Point(e.X, e.Y));
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			// Trigger deactivation after mouse move out of the visible area
			TriggerDeactivationByMouse();
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver (drgevent);

			// Dragging over tabs also opens frames, so content can be carried into a hidden frame.
			drgevent.Effect = DragDropEffects.Scroll;
			
			TriggerActivationByMousePosition(this.PointToClient(new Point(drgevent.X, drgevent.Y)));
		}
		
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave (e);

			// Trigger deactivation after mouse move out of the visible area
			TriggerDeactivationByMouse();
		}
		private void RenderImages(AutoHideClass ahcObject)
		{
			int widthForText	= 0;
			int widthBetween	= 0;
			int RealWidth		= 0;

			// Make a new image of the tekst
			widthForText = TextWidth(ahcObject.DisplayName);

			// Check whether the defaultWidth is smaller ... make the default the new width
			if(defaultTextWidth > widthForText)
			{
				widthForText = defaultTextWidth;
			}

			// Check if other text is longer ... make the longest text width the width
			foreach(AutoHideClass item in arrAutoHide)
			{
				int widthForItem = TextWidth(item.DisplayName);

				if(widthForText < widthForItem)
				{
					widthForText = widthForItem;
				}
			}

			// 10 pixels of padding; the text starts at 10 / 4 = 2 pixels in integer math.
			widthBetween = 10;
			RealWidth = widthForText + widthBetween;
			
			// Now really create new bitmap

			if (ahcObject.TextImage != null)
			{
				ahcObject.TextImage.Dispose();
			}
			ahcObject.TextImage = new Bitmap(RealWidth, defaultTextImageHeight);

			using(System.Drawing.Graphics drawGraphics = System.Drawing.Graphics.FromImage(ahcObject.TextImage))
			{
				// Fill up the points
				drawGraphics.Clear(Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.AutoHidePanelFill);
			
				drawGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				drawGraphics.TextContrast      = 8;
				//draw string
				using (SolidBrush textBrush = new SolidBrush(Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.AutoHidePanelText))
				{
					drawGraphics.DrawString(ahcObject.DisplayName, this.Font, textBrush, widthBetween/4, 0f);
				}
			}

			// Side strips turn the text 90 degrees clockwise. Dock is read at render time only, so
			// a later dock change keeps old images.
			if(DockStyle.Left == this.Dock || DockStyle.Right == this.Dock)
			{
				// Rotate text map before assigning to AutoHideBar
				ahcObject.TextImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
			}

			if (ahcObject.IconImage != null)
			{
				ahcObject.IconImage.Dispose();
			}
			ahcObject.IconImage = new Bitmap(defaultTextImageHeight, defaultTextImageHeight);

			using(System.Drawing.Graphics drawGraphics = System.Drawing.Graphics.FromImage(ahcObject.IconImage))
			{
				// Fill up the points
				drawGraphics.Clear(Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.AutoHidePanelFill);

				// The icon is drawn unscaled at 1,1.
				drawGraphics.DrawIcon(ahcObject.DisplayIcon, 1, 1);
			}
		}

		/// <summary>
		/// Checks the bar by text name
		/// </summary>
		/// <param name="nameBox"></param>
		/// <returns></returns>
		private AutoHideClass ContainsBox(string nameBox)
		{
			AutoHideClass ahcResult = null;

			for(int index = 0 ; index < arrAutoHide.Count ; index ++)
			{
				AutoHideClass currentObject = arrAutoHide[index] as AutoHideClass;

				// Names match exactly and case-sensitively. The first match wins.
				if(currentObject != null && currentObject.DisplayName.Equals(nameBox))
				{
					ahcResult = currentObject;
					break;
				}
			}

			return ahcResult;
		}

		/// <summary>
		/// returns with of the given text
		/// </summary>
		private int TextWidth(string strName)
		{
			return (int)Math.Round(TextSize(strName).Width);
		}

		/// <summary>
		/// returns height of the given text
		/// </summary>
		private int TextHeight(string strName)
		{
			return (int)Math.Round(TextSize(strName).Height);
		}

		/// <summary>
		/// returns size of the given text
		/// </summary>
		private SizeF TextSize(string strName)
		{
			using (Graphics g = this.CreateGraphics())
			{
				return g.MeasureString(strName, this.Font);
			}
		}

		
		private void TriggerActivationByMousePosition(Point mousePosition)
		{
			int indexActive = GetActiveIndex(mousePosition);

			// Switch timer on when mouse is moving over the active slide
			if (autoTimer != null && indexActive != -1 && lastPoint != mousePosition)
			{
				autoTimer.Start();
			}

			lastPoint = mousePosition;
		}

		private void TriggerDeactivationByMouse()
		{
			if (autoTimer != null)
			{
				// Switch timer on to deactivate the drawing AutoHidePanel
				autoTimer.Start();

				// Make dummy point
				lastPoint = new Point(-1, -1);
			}
		}

		private void TimerEventProcessor(object sender, EventArgs eea)
		{
			if (autoTimer != null)
			{
				// Stop timer
				autoTimer.Stop();

				// Show AutoHide frame if point is visible on choiced AutoHidePanel
				int indexActive = GetActiveIndex(lastPoint);

				AutoEventArgs e = null;

				// Check if visible area contains the current mouse position
				if(indexActive != -1)
				{				
					AutoHideClass imageInfo = arrAutoHide[indexActive] as AutoHideClass;
					// nameSlide is updated so a later hide names this frame.
					nameSlide = imageInfo.DisplayName;	

					e = new AutoEventArgs(nameSlide, true, false);
					if(OnShowAutoFrame != null)
					{
						OnShowAutoFrame(this, e);
					}
			
					// Redraw only if a new frame is beneeded
					if(indexActive != indexActiveImage)
					{
						indexActiveImage = indexActive;
						Refresh();
					}
				}
				else
				{
					// A delayed hide for the last shown name, which is null if nothing was shown
					// yet.
					e = new AutoEventArgs(nameSlide, false, false);
					if(OnShowAutoFrame != null)
					{
						OnShowAutoFrame(this, e);
					}
				}
			}
		}

		/// <summary>
		/// Identify index of the slide from the given point
		/// </summary>
		/// <param name="pointMouse"></param>
		/// <returns></returns>
		private int GetActiveIndex(Point pointMouse)
		{
			int result = -1;

			for(int index = 0 ; index < arrAutoHide.Count ; index ++)
			{
				// Check which rectangle contains the mouse coordinates
				AutoHideClass imageInfo = arrAutoHide[index] as AutoHideClass;

				// Before the first paint, all rectangles are empty and nothing matches.
				if(imageInfo.Rectangle.Contains(pointMouse))
				{
					result = index;
					break;
				}
			}

			return result;
		}
	}

	//
	// define a new type of event argument; this one will be used to tell subscribing objects which frame
	// is to be shown or hidden.
	//
	public class AutoEventArgs : EventArgs
	{
		private bool showFrame;
		private string nameFrame;
		private bool immediate;

		/// <summary>
		/// bShow picks show or hide. immediate asks for a hide without delay.
		/// </summary>
		public AutoEventArgs(string nameFrame, bool bShow, bool immediate)
		{
			this.nameFrame = nameFrame;
			showFrame		= bShow;
			this.immediate  = immediate;
		}

		public bool ShowFrame
		{
			get { return showFrame; }
		}
		
		public string NameFrame
		{
			get { return nameFrame; }
		}

		public bool HideImmediate
		{
			get { return immediate;}
		}

	}
}
