/*
 * Paints an image cell by finding the Image key in ItemHash whose value equals the cell's stored
 * value, then drawing it in the usable area at the position that Alignment selects.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
	/// <summary>
	/// Summary description for ImageCellPainter.
	/// </summary>
	public class ImageCellPainter : CellPainter
	{
		#region Enumerators

		public enum ImageAlignment
		{
			DefaultAlign,
		    Justified,
			LeftAlign,
			RightAlign
			
		};

		#endregion

		#region Fields

		/// <summary>
		/// Defaults to DefaultAlign, the first enum member, so unless it is set the image is drawn
		/// at the top-left corner.
		/// </summary>
		private ImageAlignment alignment;

		#endregion

		#region Constructors
		public ImageCellPainter()
		{
		}
		#endregion

		#region Properties

		public ImageAlignment Alignment
		{
			get {return alignment;}
			set {alignment=value;}
		}
	
		#endregion

		#region Public Methods
		public override Graphics OnPaint(object sender, CellPaintEventArgs e)
		{
			Graphics g = base.OnPaint(sender,e);
			Image image = null;

			if (AssociatedCell.CellData != null)
			{
                // A null ItemHash gives no image, so nothing is drawn. A value not found in
                // ItemHash throws GridException, which leaves OnPaint.
                image = GetKey(AssociatedCell.CellData.ItemHash, AssociatedCell.CellData.Content.ReadAttribute());
			}
			
			if (image != null)
			{
				// Offsets start from (0,0) and become negative when the image is larger than the
				// area. For a 40 by 20 area and a 16 by 16 image, iconIndent is 12, iconPlace is 2
				// and space is 24, so RightAlign draws at (24,0), at the top rather than centred.
				int iconIndent = (UsableRectangle.Width-image.Width)/2;
				int iconPlace=(UsableRectangle.Height-image.Height)/2;
				int space=UsableRectangle.Width-image.Width;
				Point dest=new Point(0,0);
				switch(Alignment)
				{
					case ImageAlignment.DefaultAlign:
						dest=new Point(0,0);
						break;
					case ImageAlignment.Justified:
						dest=new Point(iconIndent,iconPlace);
						break;
					case ImageAlignment.LeftAlign:
						dest=new Point(0, iconPlace);
						break;
					case ImageAlignment.RightAlign:
						dest=new Point(space,0);
						break;
				}

				g.DrawImage(image, dest);
			}

			return g;
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Virtual so that subclasses can change the lookup. Returns the matching key as an Image,
		/// or null when that key is not an Image or when myHash is null.
		/// </summary>
		protected virtual Image GetKey(System.Collections.Hashtable myHash, object hashValue)
		{
			Image displayString=null;
			if(myHash!=null)
			{
				System.Collections.IDictionaryEnumerator DictEnumerator=myHash.GetEnumerator();
				if(myHash.ContainsValue(hashValue))
				{
					DictEnumerator.Reset();
					while(DictEnumerator.MoveNext())
					{
						if(hashValue.Equals(DictEnumerator.Value))
						{
							displayString = DictEnumerator.Key as Image;
							break;
						}
					}
				}
				else
					throw new GridException("Object Value not Found in Hashtable",GridException.ReasonID.CellDataReadFailed);
			}
			return displayString;
		}

		#endregion

	}
}
