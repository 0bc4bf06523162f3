namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// Texts of device types.
	/// </summary>
	public static class DeviceTypeInfoHelper
	{
		/// <summary>
		/// The device type a device reports (words joined by underscores, for example
		/// "SMART_1000_IE") as it is shown to the user ("SMART 1000 IE"); empty for none.
		/// </summary>
		public static string ConvertDeviceTypeForDisplay(string deviceType)
		{
			return string.IsNullOrEmpty(deviceType) ? string.Empty : deviceType.Replace('_', ' ').Trim();
		}
	}
}
