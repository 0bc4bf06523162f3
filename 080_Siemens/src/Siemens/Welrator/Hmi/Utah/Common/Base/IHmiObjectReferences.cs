using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The references an HMI object holds to others, or others hold to it: the handles of the
	/// objects on the other side.
	/// </summary>
	public interface IHmiObjectReferences : IEnumerable
	{
		int Count { get; }
	}
}
