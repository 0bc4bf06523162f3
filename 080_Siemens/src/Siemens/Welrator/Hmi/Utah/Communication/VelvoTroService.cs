using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>
	/// The controllers of the project's connections (a service of the project context): their names,
	/// whether one may be used, and which of their data types an HMI device may use.
	/// </summary>
	public class VelvoTroService
	{
		private readonly Dictionary<string, VelvoTroPlc> plcs = new Dictionary<string, VelvoTroPlc>(StringComparer.OrdinalIgnoreCase);

		public VelvoTroService(IEnumerable<VelvoTroPlc> plcs)
		{
			foreach (VelvoTroPlc plc in plcs ?? new VelvoTroPlc[0])
			{
				this.plcs[plc.Id] = plc;
			}
		}

		/// <summary>The controller of the id; null where it is unknown.</summary>
		public VelvoTroPlc Plc(string plcId)
		{
			return plcId != null && this.plcs.TryGetValue(plcId, out VelvoTroPlc plc) ? plc : null;
		}

		/// <summary>The controller's name; the id where it is unknown.</summary>
		public string DisplayName(string plcId)
		{
			return this.Plc(plcId)?.DisplayName ?? plcId;
		}

		/// <summary>Whether the controller is known (and, where a data type id is given, offers it).</summary>
		public bool IsPlcAllowed(string plcId, string dataTypeId)
		{
			VelvoTroPlc plc = this.Plc(plcId);
			return plc != null && (string.IsNullOrEmpty(dataTypeId) || plc.DataTypeIds.Contains(dataTypeId));
		}

		/// <summary>Whether a controller usable with the device type offers the data type.</summary>
		public bool IsDataTypeNameAllowed(string asId, string asTypeId, Type deviceType)
		{
			return this.plcs.Values.Any(plc => plc.IsUsableWith(deviceType) && plc.DataTypeIds.Contains(asId ?? string.Empty));
		}
	}
}
