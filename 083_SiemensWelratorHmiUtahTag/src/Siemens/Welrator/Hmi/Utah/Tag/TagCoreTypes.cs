using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What stands behind a tag object: the tag itself or a proxy of an array or structure element.</summary>
	public enum TagCoreTypes
	{
		Undefined,
		Unknown,
		None,
		Default,
		Normal,
		Reference,
		HmiProxy,
		DummyProxy
	}
}
