namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Replaces one HMI object's properties by another's.
	/// </summary>
	public interface IReplacer
	{
	}
}
