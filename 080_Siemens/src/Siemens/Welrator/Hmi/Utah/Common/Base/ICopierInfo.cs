using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>What a copier knows of the copy running: its object map (source object or handle to IObjectMapEntry).</summary>
	public interface ICopierInfo
	{
		IDictionary ObjectMap { get; }
	}
}
