using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The address of a tag (or of an element of an array or structure tag) as text, with its
	/// multiplex list.
	/// </summary>
	public interface IHmiAddressBase
	{
		string Address { get; }
		IList MultiplexList { get; }
	}
}
