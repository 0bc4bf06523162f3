using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// An element of a user data type (structure): its data type, size and place (byte and bit offset,
	/// index, section), and the defaults that tags of the structure take over for it.
	/// </summary>
	public interface IHmiStructureEntry : IHmiObject
	{
		HmiObjectHandle DataType { get; set; }

		IDataTypeInfoService DataTypeInfoService { get; set; }

		int Length { get; set; }

		int ArrayCount { get; set; }

		int StructOffset { get; set; }

		int StructBitOffset { get; set; }

		int StructIndex { get; set; }

		/// <summary>The section of a function block's interface the element stands in.</summary>
		string Section { get; set; }

		string StartValue { get; set; }

		HmiObjectHandle LimitHigh { get; set; }

		HmiObjectHandle LimitHighLow { get; set; }

		HmiObjectHandle LimitLowHigh { get; set; }

		HmiObjectHandle LimitLow { get; set; }

		bool LinearScaling { get; set; }

		double ScalingASHigh { get; set; }

		double ScalingASLow { get; set; }

		double ScalingOSHigh { get; set; }

		double ScalingOSLow { get; set; }

		void AdjustOffset(int structOffset, int structBitOffset);

		/// <summary>Places the element after the given one.</summary>
		void AdjustOffset(IHmiStructureEntry previousEntry);

		/// <summary>Places the element after the one before it.</summary>
		void AdjustOnPrevOffset();

		/// <summary>Places the elements after this one anew.</summary>
		void AdjustSubsequentOffset();

		int AdjustLength(int oldLength);

		/// <summary>Takes the data type of the same name of another controller.</summary>
		void AdjustDataType(string plcId);

		void NotifyReferencesStructureEntries();

		/// <summary>Whether the element's data type contains the given structure, at any depth.</summary>
		bool IsRecursiveDataType(HmiObjectHandle rootStructure, HmiObjectHandle rootDataType, bool notifyReference = false);

		/// <summary>Whether the element starts another section than the one before it.</summary>
		bool IsDifferentFBSection();
	}
}
