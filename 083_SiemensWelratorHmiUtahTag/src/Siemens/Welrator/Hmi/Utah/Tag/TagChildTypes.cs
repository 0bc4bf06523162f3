using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What a tag is to the tag above it: none (a tag of its own), an array element, a structure element or a bit.</summary>
	public enum TagChildTypes
	{
		None,
		Normal,
		Single,
		Array,
		ArrayChild,
		ArrayElement,
		Structure,
		StructureChild,
		StructureElement,
		StructElement,
		StructData,
		Bit
	}
}
