using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Which kinds of drive a drive parameter serves (flags).</summary>
	[Flags]
	public enum DriveParamUsage
	{
		None = 0,
		Servo = 1,
		Inverter = 2
	}
}
