using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Der HeaderPainter ist der eigentliche Header im Grid, den man auch für sich alleine verwenden kann.
	/// Er zeichnet seinem vorgebenen Text in einer vom Anwender festgelegten Ausrichtung, Schriftschnitt, etc. und wird als Data auch
	/// ganz normal in den ss.Cells übergeben.
	/// </summary>
	public class HeaderPainter : CellPainter
	{
		/// <summary>
		/// Breite des Sorter-Pfeils
		/// </summary>
		private int SortShapeWidth
		{
			get
			{
				// The base size of 12 is scaled by the grid's horizontal factor; for example a
				// factor of 1.5 gives 18 pixels.
				return Convert.ToInt32(sortShapeWidth * AssociatedGrid.scaleFactorDx);
			}
		}

		/// <summary>
		/// Die Hohe des Sorter-Pfeils
		/// </summary>
		private int SortShapeHeight
		{
			get
			{
				return Convert.ToInt32(sortShapeHeight * AssociatedGrid.scaleFactorDy);
			}
		}

		//Member variables
		
		/// <summary>
		/// Breite des Sorter-Pfeils
		/// </summary>
		private	const Int32 sortShapeWidth = 12;
		/// <summary>
		/// Hohe des Sorter-Pfeils
		/// </summary>
		private const Int32 sortShapeHeight = 10;
		
		/// <summary>
		/// Der Bereich fuer den Sorter-Pfeils
		/// </summary>
		protected Rectangle sortShapeRect = new Rectangle(0, 0, 0, 0);

		/// <summary>
		/// Der Standardkonstruktor.
		/// </summary>
		public HeaderPainter()
		{
		}

		/// <summary>
		/// Die FlatStyle-Eigenschaft gibt an, ob der Ausgabebereich flach gezeichnet wird.
		/// </summary>
		public bool FlatStyle
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Hier ist die Mimik der Ausgabe des Wertes eines Cell-Objektes in dieses Grid realisiert.
		/// </summary>
		/// <param name="sender">Quelle des Ereignisses.</param>
		/// <param name="e">Die Ereignisparameterübergabe.</param>
		/// <returns>Die zu zeichnende Grafik.</returns>
		public override Graphics OnPaint(Object sender,CellPaintEventArgs e)
		{
			Graphics g =  null ;
			
			// FlatStyle always returns true, so painting always goes through the base painter
			// below.
			if (!FlatStyle)
			{
				AssociatedCell = (Cell)sender;

				InitializeRectangles(e.CellRectangle);

				g = Graphics.FromImage(e.GridImage);

				g.TranslateTransform(e.CellRectangle.Location.X,e.CellRectangle.Location.Y);
				try
				{
					g.Clear(BackColor);
				}
				catch (System.Runtime.InteropServices.ExternalException){}

				if ((AssociatedCell.CellStyle & Cell.CellStyles.Selected) != 0)
				{
					using (Brush selectionFillBrush = new SolidBrush(finishedSelectionColor))
					{
						g.FillRectangle(selectionFillBrush,InBorderRectangle);
					}
					// Fill the rest of the border
					ControlPaint.DrawBorder(g, this.ClientRectangle,BackColor, ButtonBorderStyle.Inset);
				}
				else
				{
					ControlPaint.DrawBorder(g, this.ClientRectangle,BackColor, ButtonBorderStyle.Outset);
				}

				if (AssociatedCell.AssociatedColumn.SortOrder != Column.ColumnSortOrder.None)
				{
					GridImages.DrawSortedShape(g, SortShapeRect, AssociatedCell.AssociatedColumn.SortOrder);
				}
				

				g.SetClip(UsableRectangle);
				g.TranslateTransform((float)UsableRectangle.Location.X,(float) UpperBorder.Width);
			}
			else
			{
				g = base.OnPaint(sender,e);
			}

			// The usable width shrinks by the arrow width before the clip is set, so text never
			// runs under the sort arrow.
			if (AssociatedCell.AssociatedColumn.SortOrder != Column.ColumnSortOrder.None)
			{
				// This subtraction happens on every paint, so usableRectangle has to be
				// reinitialised before each call.
				usableRectangle.Width -= SortShapeWidth;
				GridImages.DrawSortedShape(g, SortShapeRect, AssociatedCell.AssociatedColumn.SortOrder);
				g.SetClip(new Rectangle(0, 0, UsableRectangle.Width, UsableRectangle.Height));
			}
			return g;
		}

		/// <summary>
		/// Die Rechtecksfläche, in die der Pfeil des Sorters gezeichnet wird.
		/// </summary>
		/// <value>Die Rechtecksfläche, in die der Pfeil des Sorters gezeichnet wird.</value>
		/// <since>2.2.0</since>
		public Rectangle SortShapeRect
		{
			get
			{
				if (AssociatedCell.AssociatedColumn.SortOrder != Column.ColumnSortOrder.None)
				{
					// The arrow starts at the usable rectangle's right edge and is vertically
					// centred; for a height of 20 and an arrow height of 10, it sits 5 pixels
					// below the top.
					Point p = new Point(UsableRectangle.Right, UsableRectangle.Top + (UsableRectangle.Height - SortShapeHeight) / 2);
					Size s = new Size(SortShapeWidth, SortShapeHeight);
					sortShapeRect.Location = p;
					sortShapeRect.Size = s;
				}
				// With no sort order the last computed rectangle is returned unchanged, which may
				// be empty.
				return sortShapeRect;
			}
		}
	}
}
