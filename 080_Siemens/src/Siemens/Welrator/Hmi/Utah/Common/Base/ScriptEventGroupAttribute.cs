using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The group under which the script events of a class are offered (e.g. TAG).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ScriptEventGroupAttribute : Attribute
	{
		public ScriptEventGroupAttribute(string group)
		{
			this.Group = group;
		}

		public string Group { get; }
	}
}
