using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>An object with a place in the order of its kind.</summary>
	public interface ISortedObject
	{
		int SortIndex { get; }
	}
}
