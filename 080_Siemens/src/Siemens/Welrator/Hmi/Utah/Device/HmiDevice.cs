using System;
using System.Collections.Generic;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// A device of the project (the type <see cref="TypeResolver.Device"/> names): an HMI panel of a device type
	/// (a device proxy type, <see cref="DeviceBase"/>), what the device type service tells of that type, the
	/// interface it is transferred through, whether it takes part in a transfer of the project and when it was
	/// last transferred to. A device is its own device.
	/// </summary>
	public class HmiDevice : HmiObject, IHmiDevice
	{
		private readonly Dictionary<string, object> rdfAttributes = new Dictionary<string, object>();

		public override IHmiObject Device
		{
			get { return this; }
		}

		public Type DeviceType { get; set; }

		public string DeviceTypeName
		{
			get { return this.DeviceType?.Name; }
		}

		public Size ScreenSize { get; set; }

		public HmiObjectHandle Theme { get; set; }

		public bool GoOnline { get; set; }

		public DateTime DateLastDownload { get; set; }

		/// <summary>The attributes a transfer collects for the runtime (cleared at the start of each).</summary>
		public object RdfAttributeDic
		{
			get { return this.rdfAttributes; }
		}

		public DeviceInterfaceInfo DeviceInterface { get; set; }

		/// <summary>What the device type service tells of the device's type; null where it knows none.</summary>
		public IDeviceTypeInfo GetDeviceTypeInfo()
		{
			return this.DeviceType == null ? null : DeviceTypes?.GetDeviceTypeInfo(this.DeviceType, false);
		}

		/// <summary>A device type info of the type by its name (e.g. "Device_Interfaces"), read through the type's proxy; null where it has none.</summary>
		public object GetDeviceTypeInfo(string name)
		{
			IPropertyAccess proxy = this.DeviceType == null ? null : DeviceTypes?.GetDeviceTypeProxy(this.DeviceType);
			if (proxy == null)
			{
				return null;
			}
			object value = proxy.GetProperty(name, out PropertyResults result);
			return result == PropertyResults.Ok ? value : null;
		}

		/// <summary>Whether the device type service knows the device's type.</summary>
		public bool IsDeviceTypeValid()
		{
			return this.GetDeviceTypeInfo() != null;
		}

		/// <summary>The screen layouts of the device's type (its "Screen_Layout" type info); none where it tells none.</summary>
		public Screen_Layout[] GetTrueLayoutInfo()
		{
			return this.GetDeviceTypeInfo("Screen_Layout") as Screen_Layout[] ?? new Screen_Layout[0];
		}

		private static IDeviceTypeService DeviceTypes
		{
			get { return UtahApplication.ManagerContext?.GetService(typeof(IDeviceTypeService)) as IDeviceTypeService; }
		}
	}
}
