using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The bits of a data type's values: how many, the lowest and highest used, and their order.</summary>
	public interface IDataTypeBitInfoService
	{
		int BitCount { get; }

		int LowestBit();

		int HighestBit();

		EndianOrder BitOrder();

		EndianOrder ByteOrder();

		EndianOrder WordOrder();
	}
}
