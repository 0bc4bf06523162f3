using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The states an HMI object can be in, as flags.</summary>
	[Flags]
	public enum HmiObjectStates
	{
		None = 0,
		Deleted = 1,
		Destroyed = 2,
		Mark = 4,
		Prototype = 8,
		DeletedAll = Deleted | Destroyed,
		Checked = 0x10,
		Dirty = 0x20
	}
}
