using System.Drawing;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A graphic of the project's image list: one internal image for each language, and a default
	/// internal image for the languages that have none of their own.
	/// </summary>
	public interface IHmiImage : IHmiObject
	{
		/// <summary>The image shown in the current editing language.</summary>
		Image Image { get; }

		HmiObjectHandle DefaultInternalImage { get; }

		/// <summary>The internal image of the language (by name).</summary>
		HmiObjectHandle this[string languageName] { get; }

		/// <summary>Takes the picture of the file as the default image; whether it could be read.</summary>
		bool LoadImageFromFile(string fileName);

		/// <summary>Takes the picture as the default image; whether it could be taken.</summary>
		bool LoadImageFromImage(Image image);

		/// <summary>The path of the file the image was loaded from.</summary>
		string ImagePath { get; }

		/// <summary>The image as the device shows it, fitted into the size.</summary>
		Image GetThumbRuntimeImage(IHmiObject device, Size size);

		/// <summary>A screen item's picture area (of the image or image list) now shows the image.</summary>
		void RefObjectAddedToPictureArea(IHmiObject screenItem, HmiObjectHandle imageOrImageList);

		/// <summary>A screen item's picture area no longer shows the image.</summary>
		void RefObjectRemovedFromPictureArea(IHmiObject screenItem);

		/// <summary>The size of a screen item's picture area that shows the image changed.</summary>
		void RefObjectPictureAreaSizeChanged(IHmiObject screenItem, HmiObjectHandle imageOrImageList);

		/// <summary>Writes the image to the report, its files to the path.</summary>
		void WriteXml(XmlTextWriter xmlTextWriter, string imagePath);
	}
}
