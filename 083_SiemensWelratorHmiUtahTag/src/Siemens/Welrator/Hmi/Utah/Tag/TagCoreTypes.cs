using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What stands behind a tag object: the tag itself or a proxy of an array or structure element.</summary>
	public enum TagCoreTypes
	{
		// The parts name the two kinds under several names (the cores return one, callers test another): one value each.
		// The tag's own core:
		Default,
		Undefined = Default,
		Unknown = Default,
		None = Default,
		Normal = Default,
		// A proxy of an array or structure element (its properties come from the tag above it):
		Reference,
		HmiProxy = Reference,
		DummyProxy = Reference
	}
}
