using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// An image held in the project: its original content (the bytes of the file it came from),
	/// the file's extension and how it is located; the image is decoded from the content when it is
	/// first needed, and scaled for the runtime.
	/// </summary>
	public class HmiInternalImage : HmiObject, IHmiInternalImage
	{
		private byte[] genuineContent;
		private Image image;
		private string fileExtension = string.Empty;
		private ImageTypeEnum imageType = ImageTypeEnum.File;
		private DitherMode ditherMode;
		private bool smoothness;

		/// <summary>The original content; set, the image is decoded again from it.</summary>
		public byte[] GenuineContent
		{
			get { return this.genuineContent; }
			set
			{
				byte[] oldContent = this.genuineContent;
				this.genuineContent = value;
				this.image = null;
				this.OnObjectChanged("GenuineContent", oldContent);
			}
		}

		/// <summary>The image of the content; set to null, it is decoded again from the content.</summary>
		public Image Image
		{
			get
			{
				if (this.image == null && this.genuineContent != null && this.genuineContent.Length > 0)
				{
					// The stream stays open: the image reads from it for as long as it lives.
					this.image = Image.FromStream(new MemoryStream(this.genuineContent));
				}
				return this.image;
			}
			set { this.image = value; }
		}

		public ImageTypeEnum ImageType
		{
			get { return this.imageType; }
			set { this.imageType = value; }
		}

		public string FileExtension
		{
			get { return this.fileExtension; }
			set
			{
				string oldExtension = this.fileExtension;
				this.fileExtension = value ?? string.Empty;
				this.OnObjectChanged("FileExtension", oldExtension);
			}
		}

		/// <summary>A bitmap of the same content where the image is a metafile, else null.</summary>
		public Image MetafileBitmap
		{
			get { return this.Image is Metafile metafile ? new Bitmap(metafile) : null; }
		}

		public DitherMode DitherMode
		{
			get { return this.ditherMode; }
			set { this.ditherMode = value; }
		}

		public bool Smoothness
		{
			get { return this.smoothness; }
			set { this.smoothness = value; }
		}

		public bool CanAnimate
		{
			get { return this.Image != null && ImageAnimator.CanAnimate(this.Image); }
		}

		/// <summary>
		/// The image drawn at the size, for the runtime: the frame of the index where the image is
		/// animated, smoothed if Smoothness is set, with the attributes where they are given.
		/// </summary>
		public Bitmap GetInternalRuntimeImage(Size size, int frameIndex, ImageAttributes attributes)
		{
			Image source = this.Image;
			Bitmap result = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
			if (source == null)
			{
				return result;
			}
			if (this.CanAnimate && frameIndex > 0)
			{
				source.SelectActiveFrame(FrameDimension.Time, frameIndex % source.GetFrameCount(FrameDimension.Time));
			}
			using (Graphics graphics = Graphics.FromImage(result))
			{
				graphics.InterpolationMode = this.smoothness ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
				graphics.DrawImage(source, new Rectangle(0, 0, result.Width, result.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
			}
			return result;
		}

		/// <summary>The persisted properties, with the content, the extension and how the image is located and transformed.</summary>
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject persist = base.Properties;
				if (persist is IDictionary table)
				{
					table["GenuineContent"] = this.genuineContent;
					table["FileExtension"] = this.fileExtension;
					table["ImageType"] = this.imageType;
					table["DitherMode"] = this.ditherMode;
					table["Smoothness"] = this.smoothness;
				}
				return persist;
			}
			set
			{
				base.Properties = value;
				if (value is IDictionary table)
				{
					this.genuineContent = table["GenuineContent"] as byte[];
					this.fileExtension = table["FileExtension"] as string ?? string.Empty;
					this.imageType = table["ImageType"] is ImageTypeEnum type ? type : ImageTypeEnum.File;
					this.ditherMode = table["DitherMode"] is DitherMode mode ? mode : default(DitherMode);
					this.smoothness = table["Smoothness"] is bool smooth && smooth;
					this.image = null;
				}
			}
		}
	}
}
