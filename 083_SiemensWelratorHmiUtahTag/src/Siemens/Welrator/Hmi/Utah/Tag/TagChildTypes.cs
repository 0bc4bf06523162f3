using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What a tag is to the tag above it: none (a tag of its own), an array element, a structure element or a bit.</summary>
	public enum TagChildTypes
	{
		// The parts name one kind under several names (one returns or passes it, another tests it): one value each.
		None,
		Normal = None,
		Single,
		Array,
		ArrayChild = Array,
		ArrayElement = Array,
		Structure,
		StructureChild = Structure,
		StructureElement = Structure,
		StructElement = Structure,
		StructData = Structure,
		Bit
	}
}
