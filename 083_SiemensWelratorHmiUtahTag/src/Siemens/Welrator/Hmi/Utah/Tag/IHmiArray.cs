using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>An object that can hold several elements (a tag or a structure element).</summary>
	public interface IHmiArray
	{
		/// <summary>Number of elements; 1 where it is no array.</summary>
		int ArrayCount { get; }
	}
}
