using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl
{
	/// <summary>
	/// Header drawn above the VirtualListView showing icons and column titles.
	/// </summary>
	public class HeaderControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl
	{
		/// <summary>
		/// Creating a new instance of the HeaderControl Class which takes
		/// the parent InstanceControl as parameter
		/// </summary>
		/// <param name="pControl">InstanceControl</param>
		public HeaderControl(InstanceControl pControl)
		{
			parentControl = pControl;

			// get the virtualListView
			virtualListView = pControl.ListControlView;

			//Resizing the columnHeader using the event Scrolled
			virtualListView.HScrollMove += new System.EventHandler(OnHScrollMove);
		}

		/// <summary>
		/// Initializes the Header. Setting the changedColumnHeader,
		/// selectedColumnHeader, sortedColumnHeader to null and oldSortIndex to -1
		/// </summary>
		public void InitializeHeader()
		{
			// Set ColumnHeader to change to null
			changedColumnHeader = null;
			// Set selected ColumnHeader to null
			selectedColumnHeader = null;
			// Set ColumnHeader to sort to null
			sortedColumnHeader = null;
			// Set the default sort index to invalid index -1
			iOldSortIndex = -1;
		}

		/// <summary>
		/// This SortEvent occurs if a header entry is clicked.
		/// </summary>
		public event SortEventHandler OnSortEvent;

		void OnHScrollMove(object sender, System.EventArgs e)
		{
			// PosScrollH grows as the list scrolls right, so the header image is drawn at a
			// negative x to keep the columns aligned with the list body.
			hOffsetScroll = -virtualListView.PosScrollH;
			PaintHeader();
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			// The header is redrawn before the base handler runs, so the cached image matches the
			// new client size before any resize handlers see it.
			PaintHeader();
			base.OnSizeChanged(e);
		}

		#region Event Handling
		protected override void OnDoubleClick(EventArgs e)
		{
			// Resize the Columns just with doubleclicking
			if(Cursor.Equals(Cursors.SizeWE) && changedColumnHeader != null)
			{
				// A double click on a separator sets the column to the parent's maximum item
				// width; the resize guide lines are hidden because no drag follows.
				changedColumnHeader.Width = parentControl.MaxItemWidth;
				hOffsetScroll = -virtualListView.PosScrollH;
				parentControl.pictureLine2.Visible = false;
				parentControl.pictureLine1.Visible = false;
				changedColumnHeader = null;
				PaintHeader();
			}
			base.OnDoubleClick (e);
		}
		/// <summary>
		/// Occurs if the mouse is pressed down.
		/// Needed to reset the column!
		/// </summary>
		/// <param name="ex">MouseEventArgs</param>
		protected override void OnMouseDown(MouseEventArgs ex)
		{
			// The base handler is called once here, before any hit testing.
			base.OnMouseDown(ex);
			parentControl.ListControlView.Focus();
			if (ex.Button == MouseButtons.Left)
			{
				if (Cursor.Equals(Cursors.SizeWE) && changedColumnHeader != null)
				{
					parentControl.pictureLine2.Visible = true;
					parentControl.pictureLine1.Visible = true;
				}

				// Icons are tested before columns. A hit spans from the icon's separator back by
				// its width plus the 6 pixel padding, shifted by the scroll offset.
				IEnumerator enumerator = arrIcons.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Icon iconSelected = (Icon) enumerator.Current;
					int widthIcon = (int) iconSeparatorTable[iconSelected] + hOffsetScroll;
					if (ex.X < widthIcon && ex.X > widthIcon-iconSelected.Width-6)
					{
						selectedIconHeader = iconSelected;
						// The sort column is cleared before PaintHeader so the old sort sign is
						// not drawn, and is set again only afterwards.
						sortedColumnHeader = null;
						iOldSortIndex = -1;

						// Paint header
						PaintHeader();
						// A new, unattached ColumnHeader has Index -1, which FireSorting reads as
						// an icon sort request.
						sortedColumnHeader = new ColumnHeader();
						indexIconColumn = arrIcons.IndexOf(iconSelected);
						return ;
					}
				}
		
				foreach (ColumnHeader columnHeader in colSeparatorTable.Keys)
				{
					int sep = (int)colSeparatorTable[columnHeader] + hOffsetScroll;
					// The 4 pixels at each column edge belong to the separator drag zone, so a
					// click there starts no sort.
					if (ex.X <= sep - 4 && ex.X >= sep - columnHeader.Width + 4)
					{
						selectedColumnHeader = columnHeader;
						sortedColumnHeader = null;
						// Paint header
						PaintHeader();
						sortedColumnHeader = columnHeader;
						// A second click on the column that was last sorted flips the direction;
						// the first click on any other column sorts down.
						bSortUp = columnHeader.Index == iOldSortIndex ? !bSortUp : false;
						break;
					}				
				}
			}
		}
		/// <summary>
		/// Occurs if the mousebutton is released. Indicate whether the Width
		/// of the column has to be changed!
		/// </summary>
		/// <param name="ex">MouseEventArgs</param>
		protected override void OnMouseUp(MouseEventArgs ex)
		{
			base.OnMouseUp(ex);
			selectedColumnHeader = null;
			selectedIconHeader = null;
			parentControl.ListControlView.Focus();
			if (ex.Button == MouseButtons.Left)
			{
				if(changedColumnHeader != null)
				{
					// Column 0 starts after the icons, so the guide lines span only its text part,
					// and OffsetIcons is added back to get the full width.
					bool bSecondColumn = virtualListView.Columns[0].Equals(changedColumnHeader);
					int width = bSecondColumn ? parentControl.pictureLine2.Location.X - parentControl.pictureLine1.Location.X + OffsetIcons :
						parentControl.pictureLine2.Location.X - parentControl.pictureLine1.Location.X;
					// If the guide lines did not move, the click is taken as plain: the drag ends
					// and no width change or sort is applied.
					if (width == changedColumnHeader.Width)
					{
						parentControl.pictureLine2.Visible = false;
						parentControl.pictureLine1.Visible = false;
						changedColumnHeader = null;
						PaintHeader();
						return;
					}
					else
					{
						// The width never goes below 15 pixels, or 15 plus OffsetIcons for column
						// 0, so a column cannot be dragged to zero or a negative width.
						changedColumnHeader.Width = (parentControl.pictureLine2.Location.X - parentControl.pictureLine1.Location.X < 15) ? bSecondColumn ? OffsetIcons + 15 : 15 : width;
					}

					parentControl.ListControlView.ChangeLastColumnWidth();
					hOffsetScroll = -virtualListView.PosScrollH;
					parentControl.pictureLine2.Visible = false;
					parentControl.pictureLine1.Visible = false;
					changedColumnHeader = null;
				}

				if (sortedColumnHeader != null)
				{
					FireSorting();	
				}
			}

			PaintHeader();
		}

		/// <summary>
		/// Logic to Fire Sort Event
		/// </summary>
		private void FireSorting()
		{
			// Column index 1 never raises a sort event and its sort highlight is cleared.
			if (sortedColumnHeader.Index == 1)
			{
				sortedColumnHeader = null;
				return;
			}

			SortEventArgs se = null;

			// Icon sort requests are always ascending. Column indices are shifted by the icon
			// count, so icons and columns share one index range: with 3 icons, column 2 is
			// reported as 5.
			if (sortedColumnHeader.Index == -1)
			{
				se = new SortEventArgs(indexIconColumn, true);
				sortedColumnHeader = null;
			}
			else
			{
				se = new SortEventArgs(arrIcons.Count + sortedColumnHeader.Index,
					bSortUp);
			}

			if (OnSortEvent != null)
			{
				OnSortEvent(this, se);
			}

		}
		/// <summary>
		/// Event needed to show the two small lines if the separators are dragged.
		/// </summary>
		/// <param name="ex">MouseEventArgs</param>
		protected override void OnMouseMove(MouseEventArgs ex)
		{
			// check dragging on picture lines
			if (ex.Button == MouseButtons.Left && changedColumnHeader != null)
			{
				// While dragging, only the right guide line follows the mouse. The left one stays
				// at the column start and the width is read from the gap on MouseUp.
				parentControl.pictureLine2.Location = new Point(ex.X + 1, 2);
				return;
			}
			else
			{
				parentControl.pictureLine2.Visible = false;
				parentControl.pictureLine1.Visible = false;
			}

			foreach (ColumnHeader columnHeader in virtualListView.Columns)
			{
				// Within a separator's ±4 pixel band the cursor switches to resize and this column
				// becomes the drag target. Outside every band it resets, and the loop stops at the
				// first hit.
				int sep = (int)colSeparatorTable[columnHeader] + hOffsetScroll;
				if (ex.X > sep - 4 && ex.X < sep + 4)
				{
					this.Cursor = Cursors.SizeWE;
					changedColumnHeader = columnHeader;
					parentControl.pictureLine2.Location = new Point(sep,2);
					bool bSecondColumn = virtualListView.Columns[0].Equals(columnHeader);
					parentControl.pictureLine1.Location = bSecondColumn ? new Point(sep-columnHeader.Width + OffsetIcons, 2) : new Point(sep-columnHeader.Width, 2);
					parentControl.pictureLine1.Size = new Size(1, parentControl.ClientSize.Height - 2);
					parentControl.pictureLine2.Size = new Size(1, parentControl.ClientSize.Height - 2);
					Image oldLine1 = parentControl.pictureLine1.Image;
					Image oldLine2 = parentControl.pictureLine2.Image;
					parentControl.pictureLine1.Image = DrawPictureLine();
					parentControl.pictureLine2.Image = DrawPictureLine();
					if (oldLine1 != null)
					{
						oldLine1.Dispose();
					}
					if (oldLine2 != null && oldLine2 != oldLine1)
					{
						oldLine2.Dispose();
					}
					break;
				}
				else
				{
					this.Cursor = Cursors.Default;
					changedColumnHeader = null;
				}
			}
			base.OnMouseMove(ex);
		}
		#endregion // Event Handling

		/// <summary>
		/// Initializes PaintEventArgs with CreateGraphics() and ClientRectangle().
		/// Then OnPaint() is called.
		/// </summary>
		public void PaintHeader()
		{
			// Paint only if the VirtualListView is already initialized
			if(virtualListView == null || virtualListView.Columns.Count == 0)
			{
				return ;
			}
			
			// The paint is forced through CreateGraphics instead of Invalidate, so the header
			// redraws at once. bPaint forces the cached image to be rebuilt.
			using (Graphics paintGraphics = CreateGraphics())
			{
				PaintEventArgs ex = new PaintEventArgs(paintGraphics,
					this.ClientRectangle);	
				bPaint = true;
				OnPaint(ex);
			}
		}
		#region drawing columns

		private void DrawSelected(Image imageHeader)
		{
			if (selectedIconHeader != null)
			{
				DrawSelectedIcon(imageHeader);
			}
			else if (selectedColumnHeader != null)
			{
				DrawSelectedColumn(imageHeader);
			}
		}

		private void DrawSelectedColumn(Image imageHeader)
		{
			// colSeparatorTable holds each column's right edge, so its left edge is the edge minus
			// the width. For column 0 the icon strip is skipped.
			int sep = (int) colSeparatorTable[selectedColumnHeader] - selectedColumnHeader.Width;
			Image selected = new Bitmap(selectedColumnHeader.Width, ClientSize.Height);
			if(selectedColumnHeader.Equals(virtualListView.Columns[0]))
			{
				sep = sep + OffsetIcons;
				selected.Dispose();
				selected = new Bitmap(selectedColumnHeader.Width - OffsetIcons, ClientSize.Height);
			}

			Graphics g = Graphics.FromImage(selected);
			g.Clear(selectedColor);
			using (SolidBrush textBrush = new SolidBrush(Color.White))
			{
				g.DrawString(selectedColumnHeader.Text, virtualListView.Font, 
					textBrush, 5, 5);
			}

			Graphics offScreenGraphics = Graphics.FromImage(imageHeader);
			offScreenGraphics.DrawImage(selected, sep+1, 0, selected.Width, selected.Height);
			offScreenGraphics.Dispose();
			g.Dispose();
			selected.Dispose();
		}

		private void DrawSelectedIcon(Image imageHeader)
		{
			// The icon's cell starts at its separator minus the icon width and the 6 pixel
			// padding, as in the hit test in OnMouseDown.
			int sep = (int) iconSeparatorTable[selectedIconHeader] - selectedIconHeader.Width - 6;
			Image selected = new Bitmap(selectedIconHeader.Width + 6, ClientSize.Height);

			Graphics g = Graphics.FromImage(selected);
			g.Clear(selectedColor);
			g.DrawIcon(selectedIconHeader, 4, 2);

			Graphics offScreenGraphics = Graphics.FromImage(imageHeader);
			offScreenGraphics.DrawImage(selected, sep+1, 0, selected.Width, selected.Height);
			offScreenGraphics.Dispose();
			g.Dispose();
			selected.Dispose();
		}

		// Drawing the Border around the Control
		private void DrawBorder(Image imageHeader)
		{
			Graphics headerGraphics = Graphics.FromImage(imageHeader);
			Pen logoPen = Pens.White;
			headerGraphics.DrawLine(logoPen, new Point(1, 1), new Point(1, Height - 2));
			headerGraphics.DrawLine(logoPen, new Point(1, 1), new Point(imageHeader.Width-3, 1));
			logoPen = Pens.White;
			headerGraphics.DrawLine(logoPen, new Point(imageHeader.Width-1, 1),
				new Point(imageHeader.Width-1, Height));
			logoPen = SystemPens.ControlDark;
			// This line is drawn at -hOffsetScroll, so it marks the visible left edge of the
			// scrolled header image.
			headerGraphics.DrawLine(logoPen, new Point(-hOffsetScroll, 0),
				new Point(-hOffsetScroll, Height));
			headerGraphics.DrawLine(logoPen, new Point(0, 0),
				new Point(imageHeader.Width, 0));
			headerGraphics.Dispose();
		}

		/// <summary>
		/// Paints the Separator at the end of the string.
		/// </summary>
		/// <param name="iOffset">Position of the Separator</param>
		/// <param name="imageHeader">Image</param>
		private void DrawSeparator(int iOffset, Image imageHeader)
		{
			using (Graphics headerGraphics = Graphics.FromImage(imageHeader))
			using (Pen darkPen = new Pen(SystemColors.ControlDark, 1))
			using (Pen lightPen = new Pen(Color.White, 1))
			{
				headerGraphics.DrawLine(darkPen, new Point(iOffset, 3), new Point(iOffset, Height - 3));
				headerGraphics.DrawLine(lightPen, new Point(iOffset + 1, 3), new Point(iOffset + 1, Height - 3));
			}
		}

		/// <summary>
		/// Drawing the sort sign in the picture box at the end of the column text.
		/// The sort kind: Up
		/// </summary>
		/// <param name="ch">ColumnHeader</param>
		/// <param name="imageHeader">Image</param>
		private void DrawSortUp(ColumnHeader ch, Image imageHeader)
		{
			int iOffset = 0;
			if (ch != null && colSeparatorTable.Count > 0)
			{
				object o = colSeparatorTable[ch];

				if (o != null)
				{
					iOffset = (int) o;
				}
				else
				{
					return ;   
				}
			}
			else
			{
				return ;   
			}

			bool bSecondColumn = virtualListView.Columns[0].Equals(ch);
			int iStartLength = bSecondColumn ? OffsetIcons + 5 : iOffset - ch.Width + 5;
			Graphics headerGraphics = Graphics.FromImage(imageHeader);
			int iLengthString = bSecondColumn ? parentControl.ItemNameWidth(headerGraphics, ch.Text) + 3 : parentControl.ItemNameWidth(headerGraphics, ch.Text) + 3;
			int iAnfang = iStartLength + iLengthString + 7;
			// The sign is 9 pixels wide, so it is left out when it would cross the column's right
			// separator.
			if (iAnfang + 9 > iOffset)
			{
				headerGraphics.Dispose();
				return ;
			}

			Pen logoPen = SystemPens.ControlDark;
			headerGraphics.DrawLine(logoPen, new Point(iAnfang, 8),
				new Point(iAnfang + 7, 8));
			headerGraphics.DrawLine(logoPen, new Point(iAnfang, 8), 
				new Point(iAnfang + 3, 14));
			logoPen = Pens.White;
			headerGraphics.DrawLine(logoPen, new Point(iAnfang + 4, 13),
				new Point(iAnfang + 6, 9));
			headerGraphics.Dispose();
		}

		/// <summary>
		/// Drawing the sort sign in the picture box at the end of the column text.
		/// The sort kind: Down
		/// </summary>
		/// <param name="ch">ColumnHeader</param>
		/// <param name="imageHeader">Image</param>
		private void DrawSortDown(ColumnHeader ch, Image imageHeader)
		{
			int iOffset = 0;
			if (ch != null && colSeparatorTable.Count > 0)
			{
				object o = colSeparatorTable[ch];

				if (o != null)
				{
					iOffset = (int) o;
				}
				else
				{
					return ;   
				}
			}
			else
			{
				return ;   
			}

			bool bSecondColumn = virtualListView.Columns[0].Equals(ch);
			int iStartLength = bSecondColumn ? OffsetIcons + 5 : iOffset - ch.Width + 5;
			Graphics headerGraphics = Graphics.FromImage(imageHeader);
			int iLengthString = bSecondColumn ? parentControl.ItemNameWidth(headerGraphics, ch.Text) + 3 : parentControl.ItemNameWidth(headerGraphics, ch.Text) + 3;
			int iAnfang = iStartLength + iLengthString + 7;
			if (iAnfang + 9 > iOffset)
			{
				headerGraphics.Dispose();
				return ;
			}

			Pen logoPen = SystemPens.ControlDark;
			headerGraphics.DrawLine(logoPen, new Point(iAnfang, 14),
				new Point(iAnfang + 3, 8));
			logoPen = Pens.White;
			headerGraphics.DrawLine(logoPen, new Point(iAnfang + 1, 14),
				new Point(iAnfang + 7, 14));
			headerGraphics.DrawLine(logoPen, new Point(iAnfang + 6, 13),
				new Point(iAnfang + 4, 9));
			headerGraphics.Dispose();

		}

		/// <summary>
		/// Drawing the sort sign in the picture box at the end of the column text.
		/// </summary>
		/// <param name="imageHeader">Image</param>
		private void DrawSortSign(Image imageHeader)
		{
			// Draw sort Sign
			if (sortedColumnHeader != null)
			{
				if (bSortUp)
				{
					DrawSortUp(sortedColumnHeader, imageHeader);
				}
				else
				{
					DrawSortDown(sortedColumnHeader, imageHeader);
				}
				// The sort index is stored while painting; OnMouseDown compares against it to
				// decide whether to flip the direction.
				iOldSortIndex = sortedColumnHeader.Index;			
			}
		}
		/// <summary>
		/// Drawing the Column text. If text too long: adding of 3 dots "..."
		/// </summary>
		/// <param name="ch">ColumnHeader</param>
		/// <param name="imageHeader">Image</param>
		private void DrawColumnText(ColumnHeader ch, Image imageHeader)
		{
			int iOffset = (int) colSeparatorTable[ch];
			bool bSecondColumn = virtualListView.Columns[0].Equals(ch);
			int iStartLength = bSecondColumn ? OffsetIcons + 5 : iOffset - ch.Width + 5;
			Graphics headerGraphics = Graphics.FromImage(imageHeader); 
			string sText = ch.Text;
			// Text starts after the icons in column 0, so that column's available width is reduced
			// by OffsetIcons before truncating.
			int lengthText = bSecondColumn ? parentControl.ItemNameWidth(headerGraphics, sText)  + OffsetIcons + 5 : parentControl.ItemNameWidth(headerGraphics, sText) + 5;

			// cut the text with 3 dots
			if (lengthText > ch.Width)
			{
				// OffsetIcons: is the width of the icons drawn in front of the columns
				sText = bSecondColumn ? parentControl.Item3dotString(headerGraphics, ch.Width - OffsetIcons - 5, sText) : parentControl.Item3dotString(headerGraphics, ch.Width - 5, sText);
			}
		
			// draw the text
			headerGraphics.DrawString(sText, virtualListView.Font, 
				Brushes.Black, iStartLength, 5);
			headerGraphics.Dispose();
		}
		#endregion // drawing columns

		#region drawing picture lines
		// Used to draw the two lines while resizing columns
		private Image DrawPictureLine()
		{
			Image lineImage = new Bitmap(1, parentControl.ClientSize.Height - 3);
			using (Graphics logoGraphics = Graphics.FromImage(lineImage))
			using (Pen logoPen = new Pen(Color.Black, 1))
			{
				logoGraphics.Clear(SystemColors.Control);
				logoGraphics.DrawLine(logoPen, new Point(0, 0), new Point(0, lineImage.Height));
			}
			return lineImage;
		}

		#endregion // drawing picture lines

		#region Event overriden
		/// <summary>
		/// Called to paint the HeaderControl.
		/// </summary>
		/// <param name="e">PaintEventArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			if (bPaint || imageHeader == null)
			{
				if (this.Width == 0 || this.Height == 0)
				{
					return ;
				}
				// Create an ImageHeader to draw the header Graphics
				if (imageHeader != null)
				{
					imageHeader.Dispose();
				}
				imageHeader = new Bitmap(ClientSize.Width - hOffsetScroll, ClientSize.Height);
				Graphics headerGraphics = Graphics.FromImage(imageHeader);

				headerGraphics.Clear(SystemColors.Control);

				iconSeparatorTable.Clear();
				// offsetIcons is rebuilt on each full paint. OffsetIcons is only valid after the
				// first paint and changes when ArrIcons changes.
				offsetIcons = 0;
				IEnumerator enumerator = arrIcons.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Icon icon = (Icon) enumerator.Current;
					headerGraphics.DrawIcon(icon, offsetIcons + 3, 3);
					offsetIcons = offsetIcons + icon.Width + 6;     
					DrawSeparator(offsetIcons, imageHeader);
					iconSeparatorTable.Add(icon, offsetIcons);
				}

				colSeparatorTable.Clear();
				// Create Seperator and Text of all columns
				int iColumnPos = 0;
				foreach (ColumnHeader ch in virtualListView.Columns)
				{	
					// Separator positions add up column widths from x = 0, so column 0's width
					// includes the icon strip. With widths 80 and 120 the separators are at 80 and
					// 200.
					iColumnPos += ch.Width;
					DrawSeparator(iColumnPos, imageHeader);
					colSeparatorTable.Add(ch, iColumnPos);                
					DrawColumnText(ch, imageHeader);
				}
				// The order sets the layering: text, then sort sign, then border, then the
				// selection overlay drawn on top.
				DrawSortSign(imageHeader);
				DrawBorder(imageHeader);
				DrawSelected(imageHeader);
				g.DrawImage(imageHeader, hOffsetScroll, 0, imageHeader.Width, imageHeader.Height);
				headerGraphics.Dispose();

				bPaint = false;
			}
			else
			{
				// If nothing changed, the cached image is only redrawn at the current scroll
				// offset.
				g.DrawImage(imageHeader, hOffsetScroll, 0, imageHeader.Width, imageHeader.Height);
			}
		}
		#endregion // Event overriden

		#region Properties
		// Icons painted in front of the columns
		public ArrayList ArrIcons
		{
			get { return arrIcons; }
			set { arrIcons = value; }
		}

		public int OffsetIcons
		{
			get
			{
				return offsetIcons;
			}
		}
		#endregion // Properties

		#region Fields

		private VirtualListView virtualListView;
		// Color for selected entries
		private Color selectedColor = SystemColors.ControlDarkDark;
		// Needed to indicate the InstanceControl
		private InstanceControl parentControl;
		private int hOffsetScroll;
		// Used to store the Separators of each column.
		private Hashtable iconSeparatorTable = new Hashtable();
		private Hashtable colSeparatorTable = new Hashtable();
		// Indicates a ColumnHeader to change
		private ColumnHeader changedColumnHeader;
		// Indicates a ColumnHeader to be selected
		private ColumnHeader selectedColumnHeader;
		// Indicates a ColumnHeader to sort
		private ColumnHeader sortedColumnHeader;
		// Icon selected in the header
		private Icon selectedIconHeader = null;
		// Old sort index
		private int iOldSortIndex = -1;
		// Flag for the sort kind
		private bool bSortUp;
		private int indexIconColumn;
		// Indicate whether the header has to be painted
		private bool bPaint = true;
		// Used to store the icons to paint
		private ArrayList arrIcons = new ArrayList();
		private Image imageHeader;
		// Offset for Icons of second entry
		private int offsetIcons;
		#endregion // Fields

	}
}
