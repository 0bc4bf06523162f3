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
		ArrayType,
		Struct,
		StructType,
		Structure,
		StructureType,
		FunctionBlockType,
		VariantType,
		REF,
		Elementary2
	}
}
