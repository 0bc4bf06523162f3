using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Whether loading objects also loads the children they contain.
	/// </summary>
	[Flags]
	public enum ContainerLoadOptions
	{
		None = 0,
		LoadContainedChildren = 1
	}
}
