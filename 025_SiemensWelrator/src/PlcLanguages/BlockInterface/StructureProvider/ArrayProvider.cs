namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	using System.Collections.Generic;

	/// <summary>
	/// A list that the structure provider fills and hands out as a read-only list (array bounds,
	/// local id paths).
	/// </summary>
	internal sealed class ArrayProvider<T> : List<T>
	{
	}
}
