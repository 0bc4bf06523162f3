using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// What a data type of a tag is: its internal type and size, its name on the controller side, its
	/// class, the defaults of tags of the type, and the check and comparison of its values.
	/// </summary>
	public interface IDataTypeInfoService
	{
		/// <summary>The type as an <see cref="InternalDataTypes"/> value.</summary>
		int InternalDataType { get; }

		int ByteCount { get; }

		/// <summary>Bytes a value takes beyond ByteCount (e.g. a string's length header).</summary>
		int AdditionalLength { get; }

		int ArrayCount { get; }

		bool ArrayAsString { get; }

		/// <summary>The controller (driver) the type belongs to.</summary>
		string AsId { get; }

		/// <summary>The type's name on the controller.</summary>
		string AsTypeId { get; }

		DataTypeClass TypeClass { get; }

		bool AreaPointerValid { get; }

		bool IsArray();

		bool IsStructure();

		bool IsOSType();

		bool IsASType();

		bool IsExternalStringType();

		bool IsSinged();

		bool CanContain(IDataTypeInfoService dataType);

		bool ValidateValue(object obj);

		int CompareTo(object obj1, object obj2);

		string DefaultStartValue { get; }

		string DefaultSubstituteValue { get; }

		string DefaultLimitLow { get; }

		string DefaultLimitLowHigh { get; }

		string DefaultLimitHighLow { get; }

		string DefaultLimitHigh { get; }

		bool DefaultLinearScaling { get; }

		double DefaultScalingOSValueLow { get; }

		double DefaultScalingOSValueHigh { get; }

		double DefaultScalingASValueLow { get; }

		double DefaultScalingASValueHigh { get; }
	}
}
