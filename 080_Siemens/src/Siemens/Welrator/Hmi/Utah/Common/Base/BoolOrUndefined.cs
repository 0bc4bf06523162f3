using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>A yes/no value that may not have been worked out yet (the default).</summary>
	public enum BoolOrUndefined
	{
		Undefined = 0,
		False,
		True
	}
}
