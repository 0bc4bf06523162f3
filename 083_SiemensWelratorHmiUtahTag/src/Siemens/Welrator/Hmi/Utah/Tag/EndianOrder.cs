using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The order of the bits, bytes or words of a data type's values.</summary>
	public enum EndianOrder
	{
		LittleEndian
	}
}
