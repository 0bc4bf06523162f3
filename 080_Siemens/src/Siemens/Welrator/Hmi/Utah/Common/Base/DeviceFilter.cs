using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects (of the type, where one is given) that belong to the device.</summary>
	public class DeviceFilter : IMemberSelectorFilter
	{
		public DeviceFilter(IHmiObject device, Type hmiType, string name)
		{
			this.Device = device;
			this.HmiType = hmiType;
			this.Name = name;
		}

		/// <summary>The objects of the type on the device, of any name.</summary>
		public DeviceFilter(IHmiObject device, Type hmiType)
			: this(device, hmiType, null)
		{
		}

		public IHmiObject Device { get; set; }

		public Type HmiType { get; }

		/// <summary>The name of the filter (who set it up); it chooses nothing.</summary>
		public string Name { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null || (this.HmiType != null && hmiObject.HmiType != this.HmiType && !this.HmiType.IsAssignableFrom(hmiObject.HmiType)))
			{
				return false;
			}
			return this.Device == null || (hmiObject.Device != null && hmiObject.Device.Id == this.Device.Id) || hmiObject.DeviceNumber == this.Device.DeviceNumber;
		}

		public string GetFilterAsString()
		{
			return "DeviceNumber = " + (this.Device?.DeviceNumber ?? 0);
		}

		public object Clone()
		{
			return new DeviceFilter(this.Device, this.HmiType, this.Name);
		}
	}
}
