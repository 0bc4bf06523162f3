using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// An HMI device (panel) of a project: its device type, screen, theme and the interface the transfer
	/// reaches it through.
	/// </summary>
	public interface IHmiDevice : IHmiObject
	{
		/// <summary>The type-info of the device's type.</summary>
		IDeviceTypeInfo GetDeviceTypeInfo();

		/// <summary>One named value of the device's type (e.g. "Device_FontStyles").</summary>
		object GetDeviceTypeInfo(string name);

		/// <summary>Whether the device's type is installed and can be used.</summary>
		bool IsDeviceTypeValid();

		Type DeviceType { get; set; }

		string DeviceTypeName { get; }

		Size ScreenSize { get; }
		/// <summary>The screen layouts of the device's type (its "Screen_Layouts"), one for each resolution.</summary>
		Screen_Layout[] GetTrueLayoutInfo();

		/// <summary>The theme the device's screens use.</summary>
		HmiObjectHandle Theme { get; }

		/// <summary>Whether the device takes part when all devices go online (transfer).</summary>
		bool GoOnline { get; set; }

		/// <summary>When the project was last loaded to the device.</summary>
		DateTime DateLastDownload { get; set; }

		/// <summary>The transfer attributes of the device, by name.</summary>
		object RdfAttributeDic { get; }

		DeviceInterfaceInfo DeviceInterface { get; set; }
	}
}
