using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Zusammenfassung für GridRowHeader.
	/// </summary>
	public class GridRowHeader : Grid, IGridRowHeader
	{
		/// <summary>
		/// Die Anzahl der Spalten des Rowheaders.
		/// </summary>
		private int numberOfColumns;

		/// <summary>
		/// Die NumberOfColumns-Eigenschaft gibt die anzahl der Spalten des Rowheaders an.
		/// </summary>
		public int NumberOfColumns
		{
			get
			{
				return numberOfColumns;
			}
			set
			{
				// The column count may only be changed while the grid is still being set up; once
				// state has left Start the existing columns stay as they are.
				if (state != StateValues.Start)
				{
					throw new GridException("Not allowed after DoOperation",GridException.ReasonID.CalledAfterOperation);
				}
				// Zero or negative counts are rejected, so the row header always has at least one
				// column after a successful set.
				if (value <= 0)
				{
					throw new GridException("Argument out of range",GridException.ReasonID.ArgumentError);
				}
				numberOfColumns = value;
				// Each assignment rebuilds all columns from scratch, so setting the same value
				// twice still discards and recreates them.
				CreateColumns();
			}
		}

		/// <summary>
		/// Der Standardkonstruktor.
		/// </summary>
		public GridRowHeader()
			: this(null)
		{
		}

		//Member variables
		/// <summary>
		/// Beinhaltet die Farbe, die für den Rahmen verwendet werden soll, wenn sie hell ist.
		/// </summary>
		protected Color borderLightColor = System.Drawing.Color.White;
		/// <summary>
		/// Besagt, ob die obere und die linke Rahmenlinie jeder Zelle hell ist.
		/// </summary>
		protected bool lighted = true;

		/// <summary>
		/// Wird von der internen Methode Clone verwendet.
		/// </summary>
		/// <param name="protoTypeGrid">Das zu klonende Grid-Objekt.</param>
		internal GridRowHeader(Grid protoTypeGrid)
			: base(protoTypeGrid)
		{
			// These fixed colours give the row header its button-face look independent of the
			// master grid's theme.
			BackColor = Color.FromArgb(212,208,200);
			BorderColor = Color.FromArgb(128,128,128);
			marginColorFollowsNeighbor = true;
			// A row header must not get its own column or row header, otherwise the stock layout
			// would nest headers inside it.
			stockLayoutManager.columnHeaderPos = StockLayoutManager.TopBottomPos.None;
			stockLayoutManager.rowHeaderPos = StockLayoutManager.LeftRightPos.None;
			CategoryEditor = null;
			CategoryPainter = new StringHeaderPainter();
			DisplayCategoryExpansionSymbol = false;
			// Clicking in the row header selects whole rows, and the control never takes focus
			// itself, so keyboard input stays with the master grid.
			this.SelectionMode = SelectionMode.MultipleRow;
			this.SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		/// Wird von der abgeleiteten Klasse überschrieben. Eine Standardimplementierung führt die läufigsten Aktionen aus.
		/// Sie kann von der abgeleiteten Klasse überschrieben werden, um die jeweils nötigen Aktionen vor und nach dem
		/// Zeichnen des Grids durchzuführen. Es wird nur bei Grids aufgerufen, die stockLayoutManager.allowStockLayout gleich true haben.
		/// </summary>
		protected override void FirstPaintProlog()
		{
			base.FirstPaintProlog ();
			// The margin takes the first column's background, so the empty area beside the cells
			// blends in; with no columns the margin colour is left unchanged.
			if (MarginColorFollowsNeighbor && columns.Count > 0) MarginColor = columns[0].Painter.BackColor;
		}

		private void CreateColumns()
		{
			// The cache is cleared before adding, so only NumberOfColumns columns exist
			// afterwards, never the sum of old and new.
			columnCache.Clear();
			for (int i=0; i < NumberOfColumns; i++)
			{
				AddColumn(new StringHeaderPainter(),null,"_rowheadercolumn_",null);
			}
		}

		/// <summary>
		/// Die BorderLightColor-Eigenschaft gibt die Farbe an, die benutzt wird, den Rand eines jeden beim Painter
		/// registrierten Feldes zu zeichnen, wenn der LightBar-Eigenschaft dieses Feldes true ist.
		/// </summary>
		public Color BorderLightColor
		{
			get
			{
				return borderLightColor;
			}
			set
			{
				borderLightColor = value;
			}
		}

		/// <summary>
		/// Der Wert der Lighted-Eigenschaft gibt an, ob die oberen und linken Randlinien aller Zellen heller als der Rest gezeichnet werden sollen.
		/// </summary>
		public bool Lighted
		{
			get
			{
				return lighted;
			}
			set
			{
				lighted = value;
			}
		}

		/// <summary>
		/// Die ClientSize-Eigenschaft repräsentiert die verwenbare Fläche des GridRowHeaders ohne die Scrollbars.
		/// </summary>
		protected internal override Size ClientSize
		{
			get
			{
				// Width subtracts this grid's own vertical scrollbar, but height subtracts the
				// master grid's horizontal scrollbar, so the header rows line up with the master
				// grid's visible rows.
				return new Size(Width-scrollManager.VerticalScrollbarWidth,Height-masterGrid.scrollManager.HorizontalScrollbarHeight);
			}
			set
			{
				this.Size = value;
			}
		}

		/// <summary>
		/// Überschreibt die SetDefaultBorderSchema-Methode.
		/// </summary>
		/// <param name="c">Die zu modifizierende Zelle.</param>
		protected override void SetDefaultBorderSchema(Cell c)
		{
			base.SetDefaultBorderSchema (c);
			// Only when lighted is true are the top and left edges drawn in BorderLightColor,
			// which gives the raised look; otherwise the base schema is left unchanged.
			if (lighted)
			{
				c.Painter.LeftLightBar = true; // DER RAHMEN am LINKEN und OBEREN RAND wird HELLER ODER DUNKLER dargestellt
				c.Painter.TopLightBar = true;
				c.Painter.LightColor = BorderLightColor;
			}
		}

		/// <summary>
		/// Überschreibt die SetLeftMostColumnBorderSchema-Methode.
		/// </summary>
		/// <param name="reset">Ein Boolean-Wert, der bestimmt, ob diese Methode den BorderSchema zurücksetzt. Wenn false, dann ist dies nur eine Überprüfung, ob der BorderSchema gewechselt werden muss.</param>
		protected override void SetLeftMostColumnBorderSchema(bool reset)
		{
			base.SetLeftMostColumnBorderSchema (reset);
		}

		/// <summary>
		/// Überschreibt die SetTopMostRowBorderSchema-Methode.
		/// </summary>
		/// <param name="reset">Ein Boolean-Wert, der bestimmt, ob diese Methode den BorderSchema zurücksetzt. Wenn false, dann ist dies nur eine Überprüfung, ob der BorderSchema gewechselt werden muss.</param>
		protected override void SetTopMostRowBorderSchema(bool reset)
		{
			base.SetTopMostRowBorderSchema (reset);
		}

		/// <summary>
		/// Überschreibt die CorrectBorderSchemaForBottomMarginGrid-Methode.
		/// Diese Methode korrigiert den Rahmen am unteren und rechten Rand, falls der Grid am untersten Rand maximalst gescrollt wird.
		/// </summary>
		/// <param name="c">Die zu betrachtende Zelle.</param>
		protected override void CorrectBorderSchemaForBottomMarginGrid(Cell c)
		{
			// With no rows, only the cell at YOffset 0 gets all four borders set to BorderWidth;
			// the base correction would otherwise assume rows exist.
			if (rows.Count == 0)
			{
				if (c.AssociatedRow.YOffset == 0)
				{
					c.Painter.LeftBorder.Width = BorderWidth;
					c.Painter.RightBorder.Width = BorderWidth;
					c.Painter.UpperBorder.Width = BorderWidth;
					c.Painter.LowerBorder.Width = BorderWidth;
				}
			}
			else
			{
				base.CorrectBorderSchemaForBottomMarginGrid(c);
			}
		}

		/// <summary>
		/// Überschreibt die InitializeComponent-Methode.
		/// </summary>
		protected override void InitializeComponent()
		{
			this.Name = "GridRowHeader";
		}

		/// <summary>
		/// ist bei diesem Grid inaktiv
		/// </summary>
		/// <param name="args"></param>
		protected override void DoOnKeyPress(KeyPressEventArgs args)
		{
		}

		/// <summary>
		/// is without function in this type of grid
		/// </summary>
		/// <param name="args"></param>
		protected override void CheckEditModeForOnKeyDown(KeyEventArgs args){}

		/// <summary>
		/// Wird von der .Net-Laufzeitumgebung afgerufen, nachdem der Fokus vom Grid genommen wurde.
		/// </summary>
		protected override void DoOnLeave()
		{
		}

		/// <summary>
		/// Einfach um Proteced im normalen Grid zu umgehen.
		/// </summary>
		/// <param name="ex"></param>
		protected internal override void DoBaseOnMouseMove( MouseEventArgs ex )
		{
			// X is forced to 0, so every mouse move is handled as if it were in the first column,
			// and the row under the pointer is what matters.
			MouseEventArgs e = new MouseEventArgs( ex.Button, ex.Clicks, 0, ex.Y, ex.Delta );

			base.DoBaseOnMouseMove (e);
		}
	}
}
