using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A graphic of the project's images: an internal image for each language that has one of its own,
	/// and a default internal image for the other languages; the file it was loaded from, and the
	/// picture areas of screen items that show it (with the image or image list they show it through).
	/// </summary>
	public class HmiImage : HmiObject, IHmiImage
	{
		private Hashtable languageImages = new Hashtable();
		private HmiObjectHandle defaultInternalImage = HmiObjectHandle.Empty;
		private string imagePath = string.Empty;
		private readonly Hashtable pictureAreas = new Hashtable();

		/// <summary>The internal image of the languages that have none of their own.</summary>
		public HmiObjectHandle DefaultInternalImage
		{
			get { return this.defaultInternalImage; }
		}

		/// <summary>The internal image of the language (by name); the default one where the language has none.</summary>
		public new HmiObjectHandle this[string languageName]
		{
			get
			{
				object handle = languageName == null ? null : this.languageImages[languageName];
				return handle is HmiObjectHandle languageImage ? languageImage : this.defaultInternalImage;
			}
			set
			{
				if (languageName == null)
				{
					return;
				}
				HmiObjectHandle oldImage = this[languageName];
				if (value == HmiObjectHandle.Empty)
				{
					this.languageImages.Remove(languageName);
				}
				else
				{
					this.languageImages[languageName] = value;
				}
				this.OnObjectChanged(languageName, oldImage);
			}
		}

		/// <summary>The path of the file the image was loaded from.</summary>
		public string ImagePath
		{
			get { return this.imagePath; }
			set
			{
				string oldPath = this.imagePath;
				this.imagePath = value ?? string.Empty;
				this.OnObjectChanged("ImagePath", oldPath);
			}
		}

		/// <summary>The image shown in the current editing language (the default image where that language has none).</summary>
		public Image Image
		{
			get
			{
				ILanguageSettingsManager settingsManager = this.ManagerHost?[TypeResolver.TextLanguageSettings] as ILanguageSettingsManager;
				string editingLanguage = settingsManager?.LanguageSettings?.EditingLanguageName;
				return this.GetInternalImage(editingLanguage == null ? this.defaultInternalImage : this[editingLanguage])?.Image;
			}
		}

		/// <summary>Takes the picture of the file as the default image; whether it could be read.</summary>
		public bool LoadImageFromFile(string fileName)
		{
			try
			{
				byte[] content = File.ReadAllBytes(fileName);
				// The content must be a picture.
				using (Image.FromStream(new MemoryStream(content)))
				{
				}
				if (!this.SetDefaultContent(content, Path.GetExtension(fileName)))
				{
					return false;
				}
				this.ImagePath = fileName;
				return true;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
				// No file there, no access, or no picture in it.
				return false;
			}
		}

		/// <summary>Takes the picture as the default image (stored as PNG); whether it could be taken.</summary>
		public bool LoadImageFromImage(Image image)
		{
			if (image == null)
			{
				return false;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				image.Save(stream, ImageFormat.Png);
				return this.SetDefaultContent(stream.ToArray(), ".png");
			}
		}

		/// <summary>The image as the device shows it, fitted into the size (its proportions kept).</summary>
		public Image GetThumbRuntimeImage(IHmiObject device, Size size)
		{
			Image image = this.Image;
			if (image == null || size.Width <= 0 || size.Height <= 0)
			{
				return null;
			}
			double scale = Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height);
			int width = Math.Max(1, (int)(image.Width * scale));
			int height = Math.Max(1, (int)(image.Height * scale));
			Bitmap thumb = new Bitmap(size.Width, size.Height);
			using (Graphics graphics = Graphics.FromImage(thumb))
			{
				graphics.DrawImage(image, (size.Width - width) / 2, (size.Height - height) / 2, width, height);
			}
			return thumb;
		}

		/// <summary>A screen item's picture area (of the image or image list) now shows the image.</summary>
		public void RefObjectAddedToPictureArea(IHmiObject screenItem, HmiObjectHandle imageOrImageList)
		{
			if (screenItem != null)
			{
				this.pictureAreas[screenItem.Handle] = imageOrImageList;
			}
		}

		/// <summary>A screen item's picture area no longer shows the image.</summary>
		public void RefObjectRemovedFromPictureArea(IHmiObject screenItem)
		{
			if (screenItem != null)
			{
				this.pictureAreas.Remove(screenItem.Handle);
			}
		}

		/// <summary>The size of a screen item's picture area that shows the image changed.</summary>
		public void RefObjectPictureAreaSizeChanged(IHmiObject screenItem, HmiObjectHandle imageOrImageList)
		{
			this.RefObjectAddedToPictureArea(screenItem, imageOrImageList);
		}

		/// <summary>Writes the image to the report: its name and file; the default image's file goes into the path.</summary>
		public void WriteXml(XmlTextWriter xmlTextWriter, string imagePath)
		{
			IHmiInternalImage internalImage = this.GetInternalImage(this.defaultInternalImage);
			string fileName = null;
			if (internalImage?.GenuineContent != null && !string.IsNullOrEmpty(imagePath))
			{
				fileName = this.Name + internalImage.FileExtension;
				File.WriteAllBytes(Path.Combine(imagePath, fileName), internalImage.GenuineContent);
			}
			xmlTextWriter.WriteStartElement("Image");
			xmlTextWriter.WriteAttributeString("Name", this.Name);
			if (fileName != null)
			{
				xmlTextWriter.WriteAttributeString("File", fileName);
			}
			xmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// Ranks the candidate size against the current one: above zero where the candidate is larger in
		/// either direction, zero where both are equal, below zero else.
		/// </summary>
		public static int CompareSize(Size candidate, Size current)
		{
			if (candidate.Width > current.Width || candidate.Height > current.Height)
			{
				return 1;
			}
			return candidate == current ? 0 : -1;
		}

		/// <summary>The size that holds both: the larger width and the larger height.</summary>
		public static Size CreateMaxSize(Size first, Size second)
		{
			return new Size(Math.Max(first.Width, second.Width), Math.Max(first.Height, second.Height));
		}

		/// <summary>The persisted properties, with the file, the default image and the languages' images.</summary>
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject persist = base.Properties;
				if (persist is IDictionary table)
				{
					table["ImagePath"] = this.imagePath;
					table["DefaultInternalImage"] = this.defaultInternalImage;
					table["LanguageImages"] = new Hashtable(this.languageImages);
				}
				return persist;
			}
			set
			{
				base.Properties = value;
				if (value is IDictionary table)
				{
					this.imagePath = table["ImagePath"] as string ?? string.Empty;
					this.defaultInternalImage = table["DefaultInternalImage"] is HmiObjectHandle handle ? handle : HmiObjectHandle.Empty;
					this.languageImages = table["LanguageImages"] is Hashtable images ? new Hashtable(images) : new Hashtable();
				}
			}
		}

		private IHmiInternalImage GetInternalImage(HmiObjectHandle handle)
		{
			return handle == HmiObjectHandle.Empty ? null : handle.GetHmiObject(this.Context)?.BaseHmiObject as IHmiInternalImage;
		}

		/// <summary>Puts the content into the default internal image, made below the image where it has none.</summary>
		private bool SetDefaultContent(byte[] content, string fileExtension)
		{
			HmiInternalImage internalImage = this.GetInternalImage(this.defaultInternalImage) as HmiInternalImage;
			if (internalImage == null)
			{
				IHmiObjects internalImageManager = this.ManagerHost?[TypeResolver.TextInternalImage];
				internalImage = internalImageManager?.CreateHmiObject(this.Handle, "DefaultInternalImage")?.BaseHmiObject as HmiInternalImage;
				if (internalImage == null)
				{
					return false;
				}
				HmiObjectHandle oldImage = this.defaultInternalImage;
				this.defaultInternalImage = internalImage.Handle;
				this.OnObjectChanged("DefaultInternalImage", oldImage);
			}
			internalImage.GenuineContent = content;
			internalImage.FileExtension = fileExtension;
			return true;
		}
	}
}
