using System;
using System.Drawing;
using System.IO;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Loads pictures from files without keeping the files open.
	/// </summary>
	public static class ImageLoader
	{
		/// <summary>The picture of the file; null where the file is no picture or cannot be read.</summary>
		public static Image GetImageFromFile(string fileName)
		{
			try
			{
				// The stream stays open: the picture reads it as long as it lives.
				return Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName)));
			}
			catch (Exception e) when (e is ArgumentException || e is IOException || e is UnauthorizedAccessException || e is NotSupportedException)
			{
				return null;
			}
		}
	}
}
