using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What of a member selector changed.
	/// </summary>
	[Flags]
	public enum MemberSelectorChangeFlags
	{
		None = 0,
		Filter = 1,
		Sorter = 2
	}
}
