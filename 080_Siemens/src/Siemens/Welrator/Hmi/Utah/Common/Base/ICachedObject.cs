namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An HMI object kept in its manager's cache.
	/// </summary>
	public interface ICachedObject
	{
	}
}
