using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>A controller symbol (or drive parameter) a tag is bound to.</summary>
	public interface IHmiSymbol : IHmiObject
	{
		/// <summary>The text the symbol shows.</summary>
		string DisplayValue { get; set; }

		/// <summary>The id of the drive parameter (empty for other symbols).</summary>
		string DriveParamIdStr { get; set; }

		string DriveParamDataType { get; set; }

		int DriveParamCount { get; set; }

		int DriveParamIndex { get; set; }

		DriveParamUsage DriveParamUsageFlag { get; set; }

		/// <summary>Whether the symbol still fits the object (tag) bound to it.</summary>
		bool IsSymbolValid(IHmiObject parentObject);

		/// <summary>Whether the symbol is valid for the tag, checked for the reason given.</summary>
		bool IsSymbolValid(HmiObjectHandle parentTagHandle, ValidationReason reason);

		/// <summary>Whether the string length of the tag bound to it may not be changed.</summary>
		bool IsStringLengthReadOnly(HmiObjectHandle parentTagHandle);

		/// <summary>Brings the object bound to it in step with the changed symbol.</summary>
		void HandleSymbolChanged(IHmiObject parentObject);

		/// <summary>Whether the tags of the symbol are kept up to date with it.</summary>
		bool TagUpdateState { get; }

		bool IsArrayCountReadOnly(HmiObjectHandle parentTagHandle);

		/// <summary>The data type the symbol gives its tags.</summary>
		HmiObjectHandle GetDataTypeHandle();
	}
}
