using System.Collections;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The fonts a device can show: the nearest one to a font for a language, and the families
	/// that work on the device.
	/// </summary>
	public interface IDeviceFontService
	{
		Font GetNearestFont(string languageName, IHmiObject device, Font font);
		ICollection GetWorkableFontFamilies(IHmiDevice device);
	}
}
