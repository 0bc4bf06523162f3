using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What a change of an object touches.
	/// </summary>
	[Flags]
	public enum AffectedCategories
	{
		Object = 1,
		Property = 2,
		DisplayName = 4,
		DataType = 8,
		Structure = 16,
		TagValue = 32,
		Signal = 64,
		Context = 128,
		Dependent = 256,
		ExtendedConfig = 512,
		Hidden = 1024,
		InternalNameBased = 2048,
		IteratorRelated = 4096,
		Validation = 8192
	}
}
