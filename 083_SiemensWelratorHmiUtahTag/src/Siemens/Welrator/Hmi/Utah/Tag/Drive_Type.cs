using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A kind of drive a device type supports (the device proxy's "DriveTypes"): its id (e.g. "S200" servo,
	/// "G200" inverter) and the ids of the parameters it supports.
	/// </summary>
	public struct Drive_Type
	{
		public string DriveType { get; set; }

		public string[] SupportedParameters { get; set; }
	}
}
