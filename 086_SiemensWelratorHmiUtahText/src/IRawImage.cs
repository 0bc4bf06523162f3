namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for IRawImage.
	/// </summary>
	public interface IRawImage
	{
		/// <summary>
		/// Gets the file extension to determine, if it is an image or animation.
		/// </summary>
		/// <returns>the file extension (gif, png, ...).</returns>
		string GetFileExtension();
		/// <summary>
		/// Raw bytes, name and extension of the image as it was read.
		/// </summary>
		byte[] GetRawImage();
		string GetFileName();
	}
}
