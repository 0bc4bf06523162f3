using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks a reference property whose referred object is copied along when the object is copied (the copy keeps an open reference to it).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class OpenReferenceCopyAttribute : Attribute
	{
	}
}
