namespace Siemens.Welrator.Lang.ValueFormatting
{
	/// <summary>
	/// Byte order used when formatting values.
	/// </summary>
	public enum Endianness
	{
		LittleEndian, // LSB (least significant byte) first
		BigEndian // MSB (most significant byte) first
	}
}
