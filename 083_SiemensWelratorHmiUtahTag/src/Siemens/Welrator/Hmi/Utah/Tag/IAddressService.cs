using System;
using System.Collections;
using System.Collections.Specialized;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// What the controllers' drivers tell of tag addresses and data types: which addresses and types
	/// are valid, their sizes and limits, and how addresses of array and structure elements follow
	/// from their parent's.
	/// </summary>
	public interface IAddressService
	{
		/// <summary>The data types of the driver (of all drivers, where it is null).</summary>
		IList DataTypes(string driver = null);

		bool IsDataTypeArrayValid(string asId, string asTypeId);

		bool IsDataTypeTrendBufferValid(string asId, string asTypeId);

		bool IsDataTypeValidOnPlcCpu(string driver, string cpuName, string asTypeId);

		/// <summary>Whether arrays of the type may be shown as a string.</summary>
		bool SupportArrayAsString(string asId, string asTypeId);

		/// <summary>Bytes a value of the type takes beyond its size (e.g. a string's length header).</summary>
		int GetDataTypeAdditionalLength(string asId, string asTypeId);

		/// <summary>The driver's data type to use for the internal type (an <see cref="InternalDataTypes"/> value).</summary>
		int GetDataTypeAlternative(string plc, int internalDataType);

		string GetDataTypeResourceId(string asId, string asTypeId);

		string GetLocalizedDataType(string asId, string asTypeId, string resourceId);

		/// <summary>Whether a change of the data type from one to the other turns an array into a string.</summary>
		bool ShouldConvertArrayToString(string asId, string oldAsTypeId, string newAsTypeId);

		/// <summary>Whether a change of the data type from one to the other turns a string into an array.</summary>
		bool ShouldConvertStringToArray(string asId, string oldAsTypeId, string newAsTypeId);

		/// <summary>Whether the driver's addresses may not be edited.</summary>
		bool DisableAddressEditing(string driver);

		/// <summary>Whether the driver forces symbols to carry an address.</summary>
		bool DriverForceSymbolAddress(string driver);

		/// <summary>Whether the driver takes symbols whole (not element by element).</summary>
		bool IsFullSymbol(string driver);

		bool IsSymbolStringLengthReadOnly(string driver);

		bool IsSymbolArrayCountReadOnly(string driver);

		/// <summary>Whether tags lose their address when they move to a controller of the driver.</summary>
		bool ResetAddressOnPlcChange(string driver);

		/// <summary>The tag's address adjusted to the tag's controller.</summary>
		HmiObjectHandle AdjustAddress(IHmiObject tag, HmiObjectHandle address, bool create);

		/// <summary>The address, or a valid one in its place, for the tag.</summary>
		HmiObjectHandle ValidateAddress(IHmiObject tag, HmiObjectHandle address);

		/// <summary>The size of the address's offset unit (1 for bit addresses).</summary>
		int GetAddressOffsetSize(IContext context, HmiObjectHandle address);

		bool IsAddressArrayValid(IContext context, HmiObjectHandle address);

		bool IsAddressAreaPointerValid(IContext context, HmiObjectHandle address);

		/// <summary>Moves the child tag's address to the given byte and bit offset from the parent tag's; whether it changed.</summary>
		bool ChangeAddressOffsets(IContext context, IHmiObject parentTag, IHmiTag childTag, int byteOffset, int bitOffset, bool isStructureElement);

		/// <summary>Gives the child tag the symbol that follows from its parent's.</summary>
		void BuildChildAddressSymbol(IHmiTag parentTag, IHmiTag childTag);

		/// <summary>The address text of the tag at the offset from the reference tag, with its parts and multiplexed parts.</summary>
		string BuildFormatSyntaxString(IContext context, IHmiTag refTag, IHmiTag tag, int byteOffset, int bitOffset, out IList addressElements, out IList multiplexElements);

		/// <summary>The largest length an address of the parts may have on the controller, and its range.</summary>
		int GetMaxAddressLength(IList addressElements, string plcId, out INumericRange numericRange);

		/// <summary>Clamps the address parts to the driver's limits.</summary>
		void LimitAddressValues(IList addressElements, string driver, ValueLimitations limitations);

		/// <summary>Moves the address parts by the given bytes and bits.</summary>
		void OffsetAddressValues(IList addressElements, string driver, int byteOffset, int bitOffset);

		/// <summary>Compares two addresses' parts numerically (like CompareTo); result tells whether they could be compared.</summary>
		int CompareAddressNumeric(string driver, IList first, IList second, out bool result);

		/// <summary>The format of the range for the controller's data type among the given ones (null where none fits).</summary>
		object FindRangeFormat(string plcId, string cpuId, string dataTypeName, StringCollection rangeIds);
	}
}
