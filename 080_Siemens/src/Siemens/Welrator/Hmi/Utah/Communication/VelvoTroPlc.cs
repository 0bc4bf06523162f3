using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>
	/// A controller the HMI devices can talk to: its id and name, whether it has structured data
	/// types, the data types (by their id) it offers, and the HMI device types it may be used with
	/// (all where none are named).
	/// </summary>
	public class VelvoTroPlc
	{
		public VelvoTroPlc(string id, string displayName, bool supportStructures, IEnumerable<string> dataTypeIds, IEnumerable<Type> deviceTypes)
		{
			this.Id = id;
			this.DisplayName = displayName;
			this.SupportStructures = supportStructures;
			this.DataTypeIds = new HashSet<string>(dataTypeIds ?? new string[0], StringComparer.OrdinalIgnoreCase);
			this.DeviceTypes = new HashSet<Type>(deviceTypes ?? new Type[0]);
		}

		public string Id { get; }

		public string DisplayName { get; }

		public bool SupportStructures { get; }

		public ISet<string> DataTypeIds { get; }

		public ISet<Type> DeviceTypes { get; }

		public bool IsUsableWith(Type deviceType)
		{
			return this.DeviceTypes.Count == 0 || (deviceType != null && this.DeviceTypes.Contains(deviceType));
		}
	}
}
