using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The kind of a tag's data type.</summary>
	public enum DataTypeClass
	{
		NoType,
		BasicType,
		Elementary,
		Simple,
		Scalar,
		Internal,
		OSType,
		ASType,
		Enum,
		Array,
		// The parts name one kind under several names (one sets it, another tests it): one value each.
		ArrayType = Array,
		// The class the data type manager gives a driver's own types (signed, limits, an internal data type): not a structure.
		Struct,
		Structure,
		StructType = Structure,
		StructureType = Structure,
		FunctionBlockType,
		VariantType,
		REF,
		Elementary2
	}
}
