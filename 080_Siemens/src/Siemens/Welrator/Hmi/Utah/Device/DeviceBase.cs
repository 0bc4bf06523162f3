namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The base of the device proxies (one assembly per device type in the DeviceProxies folder):
	/// each holds the picture of its device.
	/// </summary>
	public abstract class DeviceBase
	{
	}
}
