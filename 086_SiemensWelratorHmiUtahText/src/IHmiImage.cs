using System.Drawing;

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
	}
}
