namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// An image kept per device type (the image filtered for a device).
	/// </summary>
	public interface IFilteredImage
	{
	}
}
