using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>
	/// The address of a tag (or of an element of an array or structure tag): as text, its
	/// elements, and its multiplex list.
	/// </summary>
	public interface IHmiAddressBase
	{
		string Address { get; }
		IList AddressElementList { get; }
		IList MultiplexList { get; }
	}
}
