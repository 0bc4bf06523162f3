using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The manager of the screens: the overview picture of a device (the permanent area shown above its
	/// screens; its "Size" property tells the height it takes), null when the device has none.
	/// </summary>
	public interface IScreenManager
	{
		object GetOverviewPicture(IHmiDevice device);
	}
}
