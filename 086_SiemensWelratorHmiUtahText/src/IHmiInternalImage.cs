using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This is the common interface for unipicture and userdefinedimage.
	/// Both IUnipicture and IUserDefinedImage are internal to TextObjects.
	/// </summary>
	public interface IHmiInternalImage
	{
		// read only property, content of image as binary stream
		byte[] GenuineContent				{ get; }	// Get the original content of the image (without transformations).

		// read only property, image which can be risen when needed
		Image Image { get; }					// Get a copy of the original image transformed into an image or metafile reflecting its content.
		/// <summary>
		/// Unlike the image format, this tells how the image is located in the source code;
		/// FileExtension may be empty when no original file exists.
		/// </summary>
		ImageTypeEnum ImageType { get; }		// get the type of image, this is not the image type but the type which tells how the image is located in the source code. 
												// needed for silver impl. 
		string FileExtension { get; }			// Get the file extension of the original image if available, otherwise return an empty string.

		/// <summary>
		/// Only meaningful when the image data is a metafile; gives a bitmap rendering of the same
		/// content.
		/// </summary>
		Image MetafileBitmap { get; }			// Get a bitmap generated from the metafile which is equal to the image content if the imageData.IsMetafile is set to true.

		/// <summary>
		/// DitherMode and Smoothness both feed the transformation that produces Image, so changing
		/// either can change what Image returns.
		/// </summary>
		DitherMode DitherMode { get; set; }		// Property defining the dither mode used by the image transformation.

		bool Smoothness { get; set; }			// Property defining the smoothness mode used by the image transformation.

		/// <summary>
		/// Reports whether the content is animated rather than a single still frame.
		/// </summary>
		bool CanAnimate { get; }			// Is this image animated
	}
}
