using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Loading, converting and storing of pictures (bitmaps and metafiles).
	/// </summary>
	public static class MetafileUtils
	{
		/// <summary>The picture of the file drawn on a bitmap of its size filled with the background colour.</summary>
		public static Bitmap LoadImageFromFile(string fileName, Color background)
		{
			using (Image image = Image.FromFile(fileName))
			{
				Bitmap bitmap = new Bitmap(image.Width, image.Height);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(background);
					graphics.DrawImage(image, 0, 0, image.Width, image.Height);
				}
				return bitmap;
			}
		}

		/// <summary>The picture redrawn, anti-aliased, into an EMF+ metafile of its size.</summary>
		public static Image MetafileToEmfPlusAntiAliased(Image image)
		{
			using (Bitmap reference = new Bitmap(1, 1))
			using (Graphics referenceGraphics = Graphics.FromImage(reference))
			{
				IntPtr hdc = referenceGraphics.GetHdc();
				Metafile metafile;
				try
				{
					metafile = new Metafile(hdc, new Rectangle(0, 0, image.Width, image.Height), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
				}
				finally
				{
					referenceGraphics.ReleaseHdc(hdc);
				}
				using (Graphics graphics = Graphics.FromImage(metafile))
				{
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					graphics.DrawImage(image, 0, 0, image.Width, image.Height);
				}
				return metafile;
			}
		}

		/// <summary>The picture stored in the format of the file extension (".png", ".jpg", ".bmp", ".gif",
		/// ".tif", ".emf", ".wmf", ".ico"); in its own format for none or another.</summary>
		public static byte[] ImageToByteArray(Image image, string extension)
		{
			if (image == null)
			{
				return null;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, FormatOf(extension) ?? (image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : image.RawFormat));
				return stream.ToArray();
			}
		}

		/// <summary>The picture stored in the bytes; null for none.</summary>
		public static Image ImageFromByteArray(byte[] bytes)
		{
			// The stream stays open: the picture reads it as long as it lives.
			return bytes == null || bytes.Length == 0 ? null : Image.FromStream(new MemoryStream(bytes));
		}

		private static ImageFormat FormatOf(string extension)
		{
			switch ((extension ?? string.Empty).TrimStart('.').ToLowerInvariant())
			{
				case "png": return ImageFormat.Png;
				case "jpg":
				case "jpeg": return ImageFormat.Jpeg;
				case "bmp": return ImageFormat.Bmp;
				case "gif": return ImageFormat.Gif;
				case "tif":
				case "tiff": return ImageFormat.Tiff;
				case "emf": return ImageFormat.Emf;
				case "wmf": return ImageFormat.Wmf;
				case "ico": return ImageFormat.Icon;
				default: return null;
			}
		}
	}
}
