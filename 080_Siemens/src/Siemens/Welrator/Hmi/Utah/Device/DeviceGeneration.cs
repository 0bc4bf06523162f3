using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>The generation of device types a device belongs to.</summary>
	public enum DeviceGeneration
	{
		Undefined,
		Unknown,
		V1,
		LegacyDevice,
		HmiDevice,
		SecondGeneration,
		NortaVel15A,
		HC860
	}
}
