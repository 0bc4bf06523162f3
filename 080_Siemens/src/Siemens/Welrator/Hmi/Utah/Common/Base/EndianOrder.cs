namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The order of bits, bytes or words in a value.
	/// </summary>
	public enum EndianOrder
	{
		LittleEndian
	}
}
