using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The manager of a project's HMI devices as the project tree asks it: whether one more
	/// device may be added (a project holds a limited number of devices) and the device of a number.
	/// </summary>
	public interface IDeviceManager : IHmiObjects
	{
		/// <summary>Whether one more device may be added; where not, the reason tells why.</summary>
		bool IsAddingADeviceAllowed(ref MultiLanguageString reason);

		/// <summary>The device of the number (null for none).</summary>
		IHmiObject GetDevice(int deviceNumber);
	}
}
