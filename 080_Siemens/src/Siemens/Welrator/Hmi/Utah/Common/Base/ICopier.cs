namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Copies HMI objects.
	/// </summary>
	public interface ICopier
	{
	}
}
