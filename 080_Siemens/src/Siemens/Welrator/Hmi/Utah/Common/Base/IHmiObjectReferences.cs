namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The references an HMI object holds to others, or others to it.
	/// </summary>
	public interface IHmiObjectReferences
	{
	}
}
