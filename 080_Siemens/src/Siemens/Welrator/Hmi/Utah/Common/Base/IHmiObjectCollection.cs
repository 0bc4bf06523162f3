namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection of HMI objects.
	/// </summary>
	public interface IHmiObjectCollection
	{
	}
}
