using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>
	/// The address object of a tag: its PLC, and for symbolic (S7 Plus) access the checksum, the
	/// ids and the local ids of the symbol.
	/// </summary>
	public interface IHmiAddress : IHmiObject, IHmiAddressBase
	{
		string PlcId { get; }
		uint Crc { get; }
		uint Rid { get; }
		IList Lids { get; }
		bool HasS7PlusSymbolicAddress();
	}
}
