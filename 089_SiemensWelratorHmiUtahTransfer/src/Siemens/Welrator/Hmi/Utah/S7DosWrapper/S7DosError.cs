using System;

namespace Siemens.Welrator.Hmi.Utah.S7DosWrapper
{
	/// <summary>Result of a call to the controllers' online access (S7 DOS).</summary>
	public enum S7DosError
	{
		CES7DOS_OK = 0,
		CEBUSY
	}
}
