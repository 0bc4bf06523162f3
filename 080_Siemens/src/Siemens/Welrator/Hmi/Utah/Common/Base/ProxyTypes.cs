namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Which objects a manager hands out: the common ones, an instance's, or a remote project's.</summary>
	public enum ProxyTypes
	{
		Common,
		Instance,
		Remote
	}
}
