namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The persistence of an HMI object.
	/// </summary>
	public interface IHmiPersistObject
	{
	}
}
