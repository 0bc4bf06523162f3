using System;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>How a tag reaches its value in the controller.</summary>
	public enum AddressAccessMode
	{
		Any,
		Absolute,
		Symbolic,
		SymbolicAccess,
		StructElement,
		CountDownTimer,
		Plc,
		User,
		ReadOnly
	}
}
