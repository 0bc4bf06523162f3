namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The side of an HMI object that only its manager and the object system use: the object as it
	/// is stored, behind any proxy.
	/// </summary>
	public interface IInternalHmiObject : IHmiObject
	{
	}
}
