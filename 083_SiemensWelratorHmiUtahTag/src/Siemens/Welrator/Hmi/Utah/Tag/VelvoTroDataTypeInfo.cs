namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// One data type of a controller driver, as the address service lists it: the data type
	/// manager creates and updates its data type objects from these.
	/// </summary>
	public class VelvoTroDataTypeInfo
	{
		public string TypeName { get; set; }

		/// <summary>The driver (controller) the type belongs to.</summary>
		public string PlcId { get; set; }

		public uint SizeInBit { get; set; }

		public object DefaultValue { get; set; }

		public int LowestBitNumber { get; set; }

		public EndianOrder BitOrder { get; set; }

		public EndianOrder ByteOrder { get; set; }

		public EndianOrder WordOrder { get; set; }

		public bool Signed { get; set; }

		public object LowLimit { get; set; }

		public object HighLimit { get; set; }

		public InternalDataTypes InternalDataType { get; set; }

		/// <summary>Whether an area pointer may be of this type.</summary>
		public bool AreaPointerValid { get; set; }
	}
}
