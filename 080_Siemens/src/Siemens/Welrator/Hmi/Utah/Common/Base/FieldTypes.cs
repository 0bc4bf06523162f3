using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The kinds of fields a formatted text may hold; a set of flags.
	/// </summary>
	[Flags]
	public enum FieldTypes
	{
		None = 0,
		Tag = 1,
		TextList = 2,
		TextVariable = 4,
		Reset = 0x8,
		textlistfield = 0x10
	}
}
