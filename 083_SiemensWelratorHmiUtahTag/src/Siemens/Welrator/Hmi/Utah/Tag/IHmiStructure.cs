using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A user data type (structure) of a controller: its elements, their alignment and length, and
	/// where it comes from (system, function block, symbolic access).
	/// </summary>
	public interface IHmiStructure : IHmiObject
	{
		/// <summary>The controller the structure belongs to.</summary>
		string Plc { get; set; }

		IList StructureEntries { get; }

		bool IsSymbolicAccess { get; set; }

		bool IsPLCSysDefined { get; set; }

		bool IsFunctionBlockDefined { get; set; }

		/// <summary>The byte boundary the elements are aligned on.</summary>
		int OffsetAlignment { get; set; }

		void AdjustOffsetAlignment();

		/// <summary>Length of the whole structure in bytes.</summary>
		int GetStructureWholeLength();

		/// <summary>Whether structures nest no deeper than allowed, counted from the given one.</summary>
		bool ValidateCurrentNestingDepth(IHmiStructure hmiStructure);

		/// <summary>Takes note of an element created under the structure.</summary>
		void DoOnChildObjectCreated(object child);
	}
}
