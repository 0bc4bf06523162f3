using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How a service or manager is fetched: loaded on demand or not, created or not.
	/// </summary>
	[Flags]
	public enum LoadOptions
	{
		None = 0,
		ForceLoad = 1,
		DoNotForceLoad = 2,
		ForceLoadOnceLoaded = 4,
		DoNotCreate = 8,
		Visible = 16
	}
}
