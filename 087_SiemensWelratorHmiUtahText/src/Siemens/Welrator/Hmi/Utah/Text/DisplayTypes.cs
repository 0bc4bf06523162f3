using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>How the value of a field of a formatted text is shown.</summary>
	public enum DisplayTypes
	{
		Decimal,
		Numeric,
		FloatingPoint,
		Binary,
		Octal,
		Hex,
		Hexadecimal,
		Ascii,
		String,
		Date,
		Time,
		DateTime,
		Toggle,
		AbsoluteName
	}
}
