using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Marks an event of an object that scripts can handle, with its number among the object's script events.
	/// </summary>
	[AttributeUsage(AttributeTargets.Event)]
	public class ScriptEventAttribute : Attribute
	{
		public ScriptEventAttribute(int index)
		{
			this.Index = index;
		}

		public int Index { get; }
	}
}
