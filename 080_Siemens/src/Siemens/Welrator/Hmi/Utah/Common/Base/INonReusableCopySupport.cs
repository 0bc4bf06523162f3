namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager whose objects are not reused when copied (a copy always makes new objects).
	/// </summary>
	public interface INonReusableCopySupport
	{
	}
}
