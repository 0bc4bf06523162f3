namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Describes one reference property of an HMI object (which objects it refers to), handed to
	/// an object when its references are copied.
	/// </summary>
	public interface IReferenceInfo
	{
	}
}
