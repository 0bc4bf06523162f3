using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The formats of a text fragment.
	/// </summary>
	[Flags]
	public enum Formats
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4,
		StrikeOut = 8,
		Hexadecimal = 16,
		Unknown = 32
	}
}
