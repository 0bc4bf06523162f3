using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import
{
	/// <summary>
	/// The HMI project's copy of a controller symbol that a tag is connected to: whether it comes from the
	/// motion-control side (UMC) and the name of its data type (with the length in brackets, e.g. "STRING(20)").
	/// </summary>
	public interface IS7HmiSymbol
	{
		bool IsUmc { get; }

		string DataTypeName { get; }
	}
}
