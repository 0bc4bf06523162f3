using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What a tag is, as flags: an array, an element of one, a structure, an element of one.</summary>
	[Flags]
	public enum TagFlags
	{
		None = 0,
		IsArray = 1,
		IsArrayElement = 2,
		IsStructure = 4,
		IsStructureElement = 8
	}
}
