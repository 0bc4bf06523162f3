namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A helper object an editor works on in place of an HMI object (e.g. the data of a tag
	/// field); the object it stands for.
	/// </summary>
	public interface IHmiHelperObject
	{
		IHmiObject ReferredObject { get; }
	}
}
