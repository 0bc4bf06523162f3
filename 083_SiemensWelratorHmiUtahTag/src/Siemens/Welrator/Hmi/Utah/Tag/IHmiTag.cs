using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Communication;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A tag of an HMI device: its data type and length, the connection and address it is read
	/// through, its place in an array, structure or multiplexed list, and the objects it refers to.
	/// </summary>
	public interface IHmiTag : IHmiTagBase
	{
		HmiObjectHandle DataType { get; set; }

		/// <summary>Length in bytes (of all elements, for an array).</summary>
		int Length { get; set; }

		/// <summary>Number of elements; 1 for a plain tag.</summary>
		int ArrayCount { get; set; }

		bool IsArray { get; set; }

		bool IsArrayElement { get; set; }

		bool IsStructure { get; set; }

		bool IsStructureElement { get; set; }

		/// <summary>Whether the tag is an element of a structure at any depth.</summary>
		bool IsStructureElementRecursive { get; }

		HmiObjectHandle StructureEntry { get; set; }

		int SortIndex { get; set; }

		Guid[] ChildGuids { get; }

		HmiObjectHandle Connection { get; set; }

		HmiObjectHandle Address { get; set; }

		AddressAccessMode AccessMode { get; set; }

		HmiObjectHandle Symbol { get; set; }

		HmiObjectHandle AcquisitionCycle { get; set; }

		/// <summary>When the tag's value is read.</summary>
		AcquisitionModes AcquisitionTriggerMode { get; set; }

		HmiObjectHandle DataLog { get; set; }

		bool UseMultiplexing { get; set; }

		HmiObjectHandle MultiplexIndex { get; set; }

		HmiObjectHandle MultiplexArray { get; set; }

		bool AreaPointerValid { get; set; }

		bool TrendBufferValid { get; set; }

		BoolOrUndefined IsPowerTag { get; set; }

		/// <summary>The tag's name within its device, without the folders it stands in.</summary>
		string GetTechnologicalNameWithoutFolder();
	}
}
