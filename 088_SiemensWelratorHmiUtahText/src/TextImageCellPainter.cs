/*
 * Paints an image held in a grid cell, scaled to fit the column width and a fixed cell height of
 * 60 pixels. OnPaint lets the base painter draw first and then reads the cell content. When that
 * content is an HmiObjectHandle that resolves to an IHmiInternalImage, PaintImage draws it. An
 * image that fits is drawn centred as it is. A larger image is shrunk by SetThumbnailSize, and the
 * result is kept in an image cache keyed by the object's Id. A cached entry is reused only while
 * its LastModified and column width still match. Exceptions are written to the log file rather
 * than thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahThis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// TextImageCellPainter
	/// </summary>

	public class TextImageCellPainter : UITypeCellPainter
	{
		/// <summary>
		/// sizeX is the reference width used to scale thumbnails, and sizeY is the cell height used
		/// for both scaling and vertical centring.
		/// </summary>
		private const int sizeX = 140;
		private const int sizeY = 60;

		private IContext context;

		/// <summary>
		/// parameterized constructor
		/// </summary>
		/// <param name="context"></param>
		public TextImageCellPainter(IContext context)
			: base(context)
		{
			this.context = context;
		}

		/// <summary>
		/// Returns the same Graphics the base produced, with the image drawn over it. A
		/// SystemException is logged, and the partly painted Graphics is still returned.
		/// </summary>
		public override Graphics OnPaint(object sender, CellPaintEventArgs e)
		{
			//calling the on paint method of the base type
			Graphics g = base.OnPaint( sender, e );  
			//used for reading the value(picture-object) for displaying picture in appropriate cell
			try
			{                  
				if( (null != AssociatedCell) && (null != AssociatedCell.CellData) && (null != AssociatedCell.CellData.Content) && ( null != AssociatedCell.AssociatedColumn ))
				{                     
					object cellValue = AssociatedCell.CellData.Content.ReadAttribute();
					// Only object handles are resolved, so any other kind of content leaves just
					// the base painting.
					if(cellValue is HmiObjectHandle)
					{
                        // The "as" cast turns a handle to an object that is not an image into
                        // null, and nothing extra is drawn for it.
                        IHmiInternalImage image = ((HmiObjectHandle)cellValue).GetHmiObject(uiTypeAdapter.Context) as IHmiInternalImage;
						if (image != null)
						{
							PaintImage(g, image);
						}
					}                 
				}
			}
			catch (System.SystemException exp)
			{
				Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, exp);
			}
			return g;
		}

		/// <summary>
		/// Left empty so this painter draws nothing in the center area, because the image is drawn
		/// from OnPaint instead.
		/// </summary>
		protected override void DrawCenterArea()
		{
			//Do-nothing
		}

		protected override void DrawLeftSideArea()
		{
			//Do-nothing
		}

		private void PaintImage(Graphics g, IHmiInternalImage hmiInternalImage)
		{
			// Any missing piece (graphics, cell, column, image object or its bitmap) makes the
			// method draw nothing.
			if( (null != g) && (null != AssociatedCell) && (null != AssociatedCell.AssociatedColumn) && (null != hmiInternalImage) && (null != hmiInternalImage.Image) )
			{
				int columnWidth = AssociatedCell.AssociatedColumn.Width;
				Image originalImage	= hmiInternalImage.Image;
				
				//Scaling functionality is being achieved here
				if ((originalImage.Width > columnWidth) || (originalImage.Height > sizeY))
				{
					// A column narrower than 25 pixels gets a white 100x100 block drawn at the
					// cell origin instead of an image.
					if(columnWidth < 25)
					{
						//Paint Blank Rectangle
						Bitmap rectangle = new Bitmap(100,100, PixelFormat.Format24bppRgb);
						if (null != rectangle)
						{
							Graphics gr = Graphics.FromImage(rectangle);
							if (null != gr)
							{
								gr.Clear(Color.White);
							}
							g.DrawImage(rectangle, 0, 0, rectangle.Width, rectangle.Height);
							// The temporary Graphics and bitmap are disposed right after drawing,
							// since they are created on every paint.
							gr.Dispose();
							rectangle.Dispose();
						}
					}
					else
					{
						// The cache is tried first, and a new thumbnail is made and stored only on
						// a miss.
						Image displayImageFromCache = GetImageFromCache(hmiInternalImage, columnWidth);
						if( displayImageFromCache == null )
						{
							displayImageFromCache = SetThumbnailSize(originalImage, columnWidth);
							AddImageToCache(displayImageFromCache, hmiInternalImage, columnWidth);
						}
						if (null != displayImageFromCache)
						{
							// Centres the thumbnail. For example, a 90x58 thumbnail in a 100-pixel
							// column is drawn at x=5, y=1.
							g.DrawImage(displayImageFromCache, (columnWidth-displayImageFromCache.Width)/2, (sizeY-displayImageFromCache.Height)/2, displayImageFromCache.Width, displayImageFromCache.Height);
						}
					}
				}
				else
				{
					// A fitting image is centred too. For example, a 40x30 image in a 100-pixel
					// column lands at x=30, y=15.
					g.DrawImage(originalImage, (columnWidth-originalImage.Width)/2, (sizeY-originalImage.Height)/2, originalImage.Width, originalImage.Height);
				}
			}
		}

		/// <summary>
		/// Returns null when caching is off, when the image is not an IHmiObject, when no cache is
		/// available, or when there is no entry. An entry whose LastModified or width differs is
		/// removed, so the caller rebuilds the thumbnail and stores it again. Because the key is
		/// only the object Id, each image keeps one thumbnail, and resizing the column replaces it.
		/// </summary>
		protected Image GetImageFromCache(IHmiInternalImage hmiInternalImage, int width)
		{
			Image displayImageFromCache = null;
			if (UseImageCache)
			{
				IHmiObject hmiObject = hmiInternalImage as IHmiObject;
				if (hmiObject != null)
				{
					Guid hmiObjectID = hmiObject.Id;
					DateTime lastModified = hmiObject.LastModified;

					System.Collections.IDictionary cache = GetImageCache();
					if (cache != null)
					{
						ThumbnailImageInCache imageIncache = cache[hmiObjectID] as ThumbnailImageInCache;
						if (imageIncache != null)
						{
							if (imageIncache.LastModified == lastModified && imageIncache.Width == width)
							{
								displayImageFromCache = imageIncache.ThumbnailImage;
							}
							else
							{
								// remove deprecated value
								cache.Remove(hmiObjectID);
							}
						}
					}
				}
			}
			return displayImageFromCache;
		}

		/// <summary>
		/// Adds the thumbnail of the image for the given column width to the image cache
		/// </summary>
		/// <param name="thumbnail">Thumbnail image</param>
		/// <param name="hmiInternalImage">Image the thumbnail belongs to</param>
		/// <param name="width">Column width</param>
		protected void AddImageToCache(Image thumbnail, IHmiInternalImage hmiInternalImage, int width)
		{
			if (null != thumbnail && UseImageCache)
			{
				IHmiObject hmiObject = hmiInternalImage as IHmiObject;
				if (hmiObject != null)
				{
					Guid hmiObjectID = hmiObject.Id;
					DateTime lastModified = hmiObject.LastModified;

					System.Collections.IDictionary cache = GetImageCache();
					if (cache != null)
					{
						// Assignment overwrites any existing entry for the same Id.
						cache[hmiObjectID] = new ThumbnailImageInCache(thumbnail, lastModified, width);
					}
				}
			}
		}

		/// <summary>
		/// Divides the original by 140x60 using integer steps and shrinks it by the larger factor,
		/// taking one pixel off the height. For example, 700x180 gives factors 5 and 3, so the
		/// thumbnail is 140x35. When both factors are at most 1, a fixed 152x59 is used if the
		/// width is at least twice the height (integer division), otherwise 60x59. For a column
		/// narrower than 140, the thumbnail is remade about 10 pixels narrower and 1 pixel lower.
		/// For example, 150x50 in a 100-pixel column becomes 152x59, then 90x58.
		/// </summary>
		internal Image SetThumbnailSize(Image original, int width)
		{
			Image thumbnail = null;
			int maximizeX = original.Width / sizeX;
			int maximizeY = original.Height / sizeY;
			try
			{
				if ((maximizeX > maximizeY) && (maximizeX>1 || maximizeY>1))
				{
					thumbnail = original.GetThumbnailImage(original.Width / maximizeX, original.Height / maximizeX -1, null, System.IntPtr.Zero);	
				}
				else if ((maximizeX < maximizeY) && (maximizeX>1 || maximizeY>1))
				{
					thumbnail = original.GetThumbnailImage(original.Width / maximizeY, original.Height / maximizeY -1, null, System.IntPtr.Zero);	
				}
				else if ((maximizeX == maximizeY) && (maximizeX>1 || maximizeY>1))
				{
					thumbnail = original.GetThumbnailImage(original.Width / maximizeY, original.Height / maximizeY -1, null, System.IntPtr.Zero);	
				}
				else
				{
					if (original.Width/original.Height >  1)
					{
						thumbnail = original.GetThumbnailImage(152, 59, null, System.IntPtr.Zero);
					}
					else
					{
						thumbnail = original.GetThumbnailImage(TextImageCellPainter.sizeY, 59, null, System.IntPtr.Zero);
					}
				}

				if (width < TextImageCellPainter.sizeX)
				{
					Image firstThumbnail = thumbnail;
					if (thumbnail.Width<width)
					{
						thumbnail = original.GetThumbnailImage(thumbnail.Width - 10, thumbnail.Height-1, null, System.IntPtr.Zero);	
					}
					else
					{
						thumbnail = original.GetThumbnailImage(width - 10, thumbnail.Height-1, null, System.IntPtr.Zero);	
					}
					// The first thumbnail is disposed only after the second one has been created
					// from the original.
					firstThumbnail.Dispose();
				}
			}
			catch (System.SystemException sysex)
			{
				Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, sysex);
			}
			return thumbnail;
		}
		
		/// <summary>
		/// Get the Key Value
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal Image GetKey(object value)
		{
			// The value is converted through the adapter's TypeConverter only when that converter
			// accepts the value's type. A failed conversion is logged, and the unconverted value
			// is kept. The result is null unless the final value is an Image.
			try
			{
				if( null != value && null != uiTypeAdapter && null != uiTypeAdapter.TypeConverter && uiTypeAdapter.TypeConverter.CanConvertFrom( uiTypeAdapter, value.GetType() ) )
				{
					value = uiTypeAdapter.TypeConverter.ConvertFrom( uiTypeAdapter, null, value );
				}
			}
			catch (System.SystemException exp)
			{
				Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, exp);
			}
			return value as Image;
		}

		/// <summary>
		/// Helper class for image cache
		/// </summary>
		private class ThumbnailImageInCache
		{
			/// <summary>
			/// These fields record the thumbnail together with the LastModified and column width it
			/// was built for, and GetImageFromCache compares both before reusing it.
			/// </summary>
			private Image thumbnailImage;
			private DateTime lastModified;
			private int width;

			public ThumbnailImageInCache(Image thumbnailImage, DateTime lastModified, int width)
			{
				this.thumbnailImage = thumbnailImage;
				this.lastModified = lastModified;
				this.width = width;
			}

			public Image ThumbnailImage
			{
				get
				{
					return thumbnailImage;
				}
			}

			public DateTime LastModified
			{
				get
				{
					return lastModified;
				}
			}

			public int Width
			{
				get
				{
					return width;
				}
			}
		}
	}
}
