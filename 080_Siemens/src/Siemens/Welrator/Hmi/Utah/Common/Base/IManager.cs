namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks the manager of the HMI objects of one type; only such services are kept by the manager
	/// host, under the type of their objects.
	/// </summary>
	public interface IManager
	{
	}
}
