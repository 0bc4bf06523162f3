using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The manager of the data types of the controllers: the data type of a kind on a controller, and names.</summary>
	public interface IHmiDataTypeManager
	{
		/// <summary>The data type of the given internal type (an <see cref="InternalDataTypes"/> value) on the controller.</summary>
		HmiObjectHandle GetDataTypeOnPlc(int internalDataType, string plc);

		/// <summary>The data type of another controller that matches the given one.</summary>
		HmiObjectHandle GetDataTypeOnDifferentPlc(HmiObjectHandle oldDataTypeHandle, string plc);

		/// <summary>The data type of the controller that area pointers take.</summary>
		HmiObjectHandle GetDataTypeAreaPointerValid(string plc);

		/// <summary>The data type's name in the user's language.</summary>
		string LocalizedName(IHmiDataTypeInternal hmiDataType);
	}
}
