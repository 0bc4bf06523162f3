using System;

using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.TIA.Step7
{
	/// <summary>The controller engineering's side of an HMI device: its station and hardware configuration.</summary>
	public interface IStep7Service
	{
		/// <summary>Fills in the description of the controller station the device stands for.</summary>
		void GetStep7StationOD(IHmiProject project, IHmiDevice device, ref Step7OD stationOD);

		/// <summary>Opens the hardware configuration of the device's station.</summary>
		void StartHwConfig(IHmiProject project, IHmiDevice device);
	}
}
