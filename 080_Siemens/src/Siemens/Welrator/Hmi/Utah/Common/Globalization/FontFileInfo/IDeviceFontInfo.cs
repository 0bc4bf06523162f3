namespace Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo
{
	/// <summary>
	/// A device that tells how texts are drawn with its fonts (the trend view's renderers take
	/// the device of their screen item as such).
	/// </summary>
	public interface IDeviceFontInfo
	{
	}
}
