using System;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	#region class CellPaintEventArgs

	/// <summary>
	/// This class stores the data, which are handled by the event OnPaint.
	/// </summary>
	public class CellPaintEventArgs : EventArgs
	{		
		#region Attribute members

		/// <summary>
		/// This variable stores an Image, where the cell's data and attributes is actually
		/// or will be painted on.
		/// </summary>
		protected System.Drawing.Image gridImage;

		/// <summary>
		/// Gets an Image, where the cell's data and attributes is actually or will be painted on.
		/// </summary>
		public Image GridImage 
		{
			get 
			{ 
				// The image is shared with the caller; painting on it draws onto the grid's image.
				return gridImage; 
			} 
		}


		/// <summary>
		/// This variable stores a Rectangle, which defines the x, y, width, and height of a cell which 
		/// is actually or will be painted on.
		/// </summary>
		protected System.Drawing.Rectangle cellRectangle;


		/// <summary>
		/// Gets a Rectangle, which defines the x, y, width, and height of a cell which is actually
		/// or will be painted on.
		/// </summary>
		public Rectangle CellRectangle 
		{
			get 
			{ 
				// Position and size of the target cell on GridImage; painting outside it reaches
				// neighbouring cells.
				return cellRectangle; 
			} 
		}

		#endregion //Attribute members
		#region Constructors

		/// <summary>
		/// Assings the data, which are handled by the OnPaint event.
		/// </summary>
		/// <param name="gridImage">An Image, where the cell's data and attributes is actually or will be painted on.</param>
		/// <param name="cellRectangle">A Rectangle, which defines the x, y, width, and height of a cell which is actually or will be painted on.</param>
		public CellPaintEventArgs(Image gridImage, Rectangle cellRectangle)
		{
			this.gridImage = gridImage;
			this.cellRectangle = cellRectangle;
		}
        #endregion //Constructors
	}

	#endregion //class CellPaintEventArgs
    #region BorderAttribute

	/// <summary>
	/// This class defines a border attribute for specifying border lines in the grid.
	/// </summary>
	public class BorderAttribute : ICloneable
	{
		#region Attribute members

		/// <summary>
		/// This variable stores the width of the border line.
		/// </summary>
		int width;

		/// <summary>
		/// Gets or sets the border line's width.
		/// </summary>
		public int Width
		{
			get { return width; }
			set { width = value; }
		}        

		/// <summary>
		/// This variable stores the color of the border line.
		/// </summary>		
		Color color;

		/// <summary>
		/// Gets or sets the border line's color.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}


		/// <summary>
		/// This variable stores the borderline's line style (s. ToolBarButtons_GridDesigner.LineStyles).
		/// </summary>
		LineStyles lineStyle;

		/// <summary>
		/// Gets or sets the border line's line style.
		/// </summary>
		public LineStyles LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}

		#endregion //Attribute members
		#region Constructors

		/// <summary>
		/// Empty default constructor.
		/// </summary>
		public BorderAttribute()
		{
			
		}

		#endregion //Constructors
		#region Methods

        /// <summary>
        /// Makes a duplicate of this border attribute. Returns a BorderAttribute object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Color and line style are value types, so the copy is fully independent of the
            // original.
            return this.MemberwiseClone();
        }

        #endregion //Methods
    }

	#endregion //BorderAttribute
}
