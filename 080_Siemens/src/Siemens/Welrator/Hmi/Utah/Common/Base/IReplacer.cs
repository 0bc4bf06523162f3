namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Replaces one HMI object's properties by another's.
	/// A copier: it maps the source's handles to those of the target.
	/// </summary>
	public interface IReplacer : ICopier
	{
	}
}
